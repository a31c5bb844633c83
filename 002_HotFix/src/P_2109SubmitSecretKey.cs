/// <summary>
/// Plain record of submitted key counts, weekly submissions and key totals.
/// </summary>
internal class P_2109SubmitSecretKey
{
    public int sub_key_num;

    public int week_submit_key;

    public int main_key_num;

    public int moon_key_num;
}

/// <summary>
/// Reply read by all three key-getting methods of ActInfo_2109.
/// </summary>
internal class P_2109BuySecretKey
{
    public int main_key_num;

    public int moon_key_num;

    public string cost_item;

    public int personal_pool_num;
}

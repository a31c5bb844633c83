/// <summary>
/// Interface sound ids (the clip's asset name is the number).
/// </summary>
public enum UISoundEffect
{
    Btn_Click00 = 9, // the ordinary button click
    Btn_Get = 93,
}

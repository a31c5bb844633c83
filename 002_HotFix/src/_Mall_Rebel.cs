/// <summary>
/// 乱军商店 page of the intelligence ship (Main_05). The dialog creates and closes it with the task
/// pages but shows no task on it.
/// </summary>
public class _Mall_Rebel : IntelligenceShipBasePage
{
    public override void OnClose()
    {
        _transform.gameObject.SetActive(false);
    }
}

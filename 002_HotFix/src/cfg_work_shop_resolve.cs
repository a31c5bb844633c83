/// <summary>
/// Plain data row with an id, a qua value and three string columns.
/// </summary>
public class cfg_work_shop_resolve
{
	public int id {get;set;}
	public int qua {get;set;}
	public string need_item {get;set;}
	public string resolve_item {get;set;}
	public string resolve_increase {get;set;}
}

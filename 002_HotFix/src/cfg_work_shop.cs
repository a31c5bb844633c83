/// <summary>
/// Plain data row with integer, string and two double columns; it has no logic of its own and no
/// translated text.
/// </summary>
public class cfg_work_shop
{
	public int team_type {get;set;}
	public string product_need {get;set;}
	public int produce_time {get;set;}
	public int blv_need {get;set;}
	public int graph_qua {get;set;}
	public string product_need_material {get;set;}
	public int product_need_material_num {get;set;}
	public int show_item_out_num {get;set;}
	public double base_produce_speed {get;set;}
	public double single_people_produce_speed {get;set;}
}

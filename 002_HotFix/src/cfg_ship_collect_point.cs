/*
 * Ship collection point row; every property except desc has a private setter, and desc returns
 * _desc after Lang.TranslateFromDb.
 */
using UnityEngine;


public class cfg_ship_collect_point
{
    public int qua { get; private set; }
    public int lv { get; private set; }
    public int point { get; private set; }
	public string ori_status { get; private set; }
    private string _desc { get; set; }
    public string desc { get { return Lang.TranslateFromDb(_desc); } set { _desc = value; } }
    public string desc_params { get; private set; }
}

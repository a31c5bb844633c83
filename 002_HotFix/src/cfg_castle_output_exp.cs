/*
 * Plain row of three integer fields, with no logic.
 */
using UnityEngine;

public class cfg_castle_output_exp {
	public int castle_lv { get; set; }
	public int user_lv { get; set; }
	public int add_exp { get; set; }
}

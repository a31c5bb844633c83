/*
 * Plain row of a star, a rate and two unparsed strings.
 */
using UnityEngine;

public class cfg_daily_star
{
  public int star { get; set; }
  public int rate { get; set; }
  public string reward { get; set; }
  public string tids { get; set; }
}

/*
 * Crafting recipe row whose item strings are parsed on first access into P_Item or P_Item2 arrays,
 * which are then cached. Resolveitem and NeedItem throw when their source string is null or empty,
 * while Resolve_blueprint returns null in that case. Once an array is cached, later changes to its
 * source string are not seen.
 */
using System;

public class cfg_manufactory
{
    public int eid { get; set; }

    public int quality { get; set; }

	  /// <summary>
	  /// Casts the raw type value straight to EquipType, with no range check.
	  /// </summary>
	  public EquipType equipType
	  {
		  get { return (EquipType)type; }
	  }
    public int type { get; set; }

    public int showlv { get; set; }

    public int uselv { get; set; }

    public int maketime { get; set; }

	  public string needitem { get; set; }

    public int needmetal { get; set; }

	  public string resolveitem { get; set; }
	  private P_Item2[] _resolveitem;
	  public P_Item2[] Resolveitem
	  {
		  get
		  {
			  if (_resolveitem == null)
			  {
				  // The exception is thrown on every read while the string stays empty, because
				  // nothing is cached in that case.
				  if (string.IsNullOrEmpty(resolveitem))
				  {
					  throw new Exception(string.Format("cfg_manufactory->resolveitem should not empty"));

				  }
				  _resolveitem = GlobalUtils.ParseItem2(resolveitem);
			  }
			  return _resolveitem;
		  }
	  }
    public string resolve_blueprint { get; set; }
    private P_Item2[] _resolve_blueprint;
    public P_Item2[] Resolve_blueprint
    {
      get
      {
        // While resolve_blueprint is empty nothing is cached, so each read checks again and
        // returns null.
        if (_resolve_blueprint == null && !string.IsNullOrEmpty(resolve_blueprint))
        {
          _resolve_blueprint = GlobalUtils.ParseItem2(resolve_blueprint);
        }
        return _resolve_blueprint;
      }
    }

	  private P_Item[] _needItems;
	  public P_Item[] NeedItem
	  {
		  get
		  {
			  if (_needItems == null)
			  {
				  if (string.IsNullOrEmpty(needitem))
				  {
					  // The message is the same for every row, so it does not identify which eid
					  // failed.
					  throw new Exception(string.Format("MakeShipEquip need Mat should not empty"));

				  }
				  _needItems = GlobalUtils.ParseItem(needitem);
			  }
			  return _needItems;
		  }
	  }
}

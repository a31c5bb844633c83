/*
 * Holds an equip_info list of P_2108ModuleInfo entries and nothing else.
 */
using System.Collections.Generic;

public class P_Get2108ModuleInfo
{
	public List<P_2108ModuleInfo> equip_info;
}

/*
 * Holds a list of P_2108DefenceUnit plus def_num, the deployable defence count.
 */
using System.Collections.Generic;

public class P_2108StarDefence
{
	public List<P_2108DefenceUnit> all_def_info;

	/// <summary>
	/// 当前能够部署防御的数量
	/// </summary>
	public int def_num;
}

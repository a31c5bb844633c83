//*************************************************************************************************
// Notice !  本文件由http_code_generater工具生成，请勿修改
//*************************************************************************************************

using UnityEngine;

public class P_ResHarvest
{
	/// <summary>
	/// Kept alongside ts_left and the other timestamps; the methods below do not read it.
	/// </summary>
	public int dj_protect_ts;
	/// <summary>
	/// 矿场采集预计开始时间
	/// </summary>
	public int ts_start;
	/// <summary>
	/// 矿场采集预计结束时间
	/// </summary>
	public int ts_end;
	/// <summary>
	/// 矿场采集预计可以采集最长时间
	/// </summary>
	public int max_time;
	/// <summary>
	/// 矿场采集预计可采集量
	/// </summary>
	public int max_count;
	/// <summary>
	/// 资源点剩余矿物
	/// </summary>
	public int res_count;
	/// <summary>
	/// 最后一次重新计算时间
	/// </summary>
	public long check_time;
	/// <summary>
	/// 矿场永久保护时间
	/// </summary>
	public int ts_left;
	/// <summary>
	/// 矿场采集悬停时间
	/// </summary>
	public int ts_do;
	/// <summary>
	/// 当前采集上限
	/// </summary>
	public int max_cqr;
	/// <summary>
	/// 当前采集效率
	/// </summary>
	public int cur_cqr;
	/// <summary>
	/// 超过上限未采集矿量
	/// </summary>
	public int cur_get;
	/// <summary>
	/// 采集货船idsep
	/// </summary>
	public string ship_ids;
	/// <summary>
	/// 0非免战1有免战2悬停
	/// </summary>
	public int in_protect;
	/// <summary>
	/// 基地状态 0开启 1禁止攻击 2禁止采集
	/// </summary>
	public int home_state;
	/// <summary>
	/// 采集通知消耗
	/// </summary>
	public string cost;

    /// <summary>
    /// Ore count before mining started: what is left plus what was held back above the cap.
    /// Example: res_count 800, cur_get 200 gives 1000.
    /// </summary>
    public int GetStart_Res()
    {
        return res_count + cur_get;
    }

    /// <summary>
    /// 获取当前已采集量
    /// </summary>
    /// <param name="serverTime">当前服务器的时间</param>
    /// <returns></returns>
    public int GetNowCollected(long serverTime)
    {
        // Linear rate of max_count over max_time seconds. Example: 600 over 300 s is 2 per second,
        // so 50 s after ts_start gives 100. max_time of zero divides by zero in float and gives an
        // undefined cast.
        return (int)((serverTime - ts_start) * ((float)max_count / max_time));
    }
    /// <summary>
    /// 获取当前剩余矿物量
    /// </summary>
    /// <param name="serverTime">当前服务器的时间</param>
    /// <returns></returns>
    public int GetNowLeft(long serverTime)
    {
        // Measured from check_time, the server's last recount, not from ts_start, because
        // res_count is already the amount at check_time.
        long ts_pass = serverTime - check_time;
        float count = ts_pass * ((float)max_count / max_time); // 此处现在当前的省去此 (serverTime - ts_start) 计算，因为此机制的特殊性，现在这一刻的矿量，不会跟当前时间有联系，只是根据采集速率，计算当前的矿物数量

        // Clamped at zero so a late client clock never shows negative ore. Example: res_count 100,
        // rate 2 per second, 60 s passed gives 100 minus 120, shown as 0.
        return Mathf.Max(0, res_count - (int)count);
    }
}

using System;

/// <summary>
/// 溢出转换: overflow items are converted into item 70061; type picks the overflow kind.
/// </summary>
public class ActInfo_2097 : ActivityInfo
{
    public void ConvertItems(int type, Action callback)
    {
        Rpc.SendWithTouchBlocking<P_OverflowConvert>("convertAct2097Items", Json.ToJsonString(type), data =>
        {
            Uinfo.Instance.AddItemAndShow(data.get_reward);
            Uinfo.Instance.AddItem(data.cost, false, false);
            if (callback != null)
            {
                callback();
            }
        });
    }
}

/*
 * Holds the server's pre-draw notice: push 2150 or a direct call to Refresh reloads it, stores it
 * and broadcasts PreLuckDrawUpdate.
 */
using System;

public class PreLuckDrawInfo : Singleton<PreLuckDrawInfo>
{
    public P_PreLuckDraw PreLuckDraw;

    public override void Begin()
    {
        base.Begin();

        EventCenter.Instance.AddPushListener(2150, (opcode, data) => { Refresh(); });
    }

    public void Refresh(Action callback = null)
    {
        Rpc.SendWithTouchBlocking<P_PreLuckDraw>("getEntrustAdvanceInfo", null,
            (data) =>
            {
                InitData(data);
                EventCenter.Instance.PreLuckDrawUpdate.Broadcast();
                callback?.Invoke();
            });
    }

    private void InitData(P_PreLuckDraw data)
    {
        // Reset first, so a null reply or ship_id 0 leaves PreLuckDraw null.
        PreLuckDraw = null;
        if (data == null || data.ship_id == 0)
            return;
        PreLuckDraw = data;
    }
}

// 委托预告
public class P_PreLuckDraw
{
    public int ship_id; // 军舰id

    public string Name
    {
        get { return Lang.Get("委托预告"); }
    }
}

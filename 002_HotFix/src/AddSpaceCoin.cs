/*
 * Parses an action string (fields 3 to 6: source id, action type, para, value) and, during
 * construction, queues a state chosen by para on the shared manager. Para 1006 queues a coin state
 * and a tag effect on the place-1 card in parallel. Para 1004 or 1005 queues a device-type change,
 * and any other para queues nothing.
 */
using System;
using UnityEngine;

//  动画说明：新的粒子到指定专属功能框里有些是添加羽用的
//  新的粒子到指定专属功能框里有些是添加羽用的,有部分是功能面板弹出
public class AddSpaceCoin
{
    public string _action;
    //1005 1006粒子使用文本进行控制
    private int from;
    private int actType;
    private int para;
    private int value;
    private TileStateComponent _manager;
    public AddSpaceCoin(string str, TileStateComponent manager)
    {
        _action = str;
        string[] actArray = str.Split(',');
        from = int.Parse(actArray[3]);
        actType = int.Parse(actArray[4]);
        para = int.Parse(actArray[5]);
        value = int.Parse(actArray[6]);
        _manager = manager;
        DoAnime();
    }

    public void DoAnime()
    {
        _D_FissionStation dialog = _D_FissionStation.Instance;
        if (para == 1006)
        {
            _manager.AddState(new ParallelAnimeState().AddState(new GetCoinState(from, 1, actType, value)).AddState(new ShowTagEffect(from, 1)));
        }
        else if (para == 1004 || para == 1005)
        {
            _manager.AddState(new DelaySetDeviceTypeState(from, 1, actType));
        }
    }
}

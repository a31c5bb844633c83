/*
 * Queues a fade-out for the card whose id is field 2 of the action string, not the source in field
 * 3. When it leaves, the fade state destroys that place-1 card if the dialog is showing.
 */
using System;
using UnityEngine;

//  说明：粒子变化的建筑拆除2,17,注释126,5,1,0,3
public class TearDownEquip
{
    public string _action;
    //5 注释2,17,注释126,0,1,0,3
    private int target;
    private int from;
    private int actType;
    private TileStateComponent _manager;
    public TearDownEquip(string str, TileStateComponent manager)
    {
        _action = str;
        string[] actArray = _action.Split(',');
        target = int.Parse(actArray[2]);
        from = int.Parse(actArray[3]);
        actType = int.Parse(actArray[4]);
        _manager = manager;
        DoAnime();
    }

    private void DoAnime()
    {
        _manager.AddState(new FadeOutEffectState(target));
    }
}

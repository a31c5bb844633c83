/*
 * Parses fields 3 and 4 and queues only the tag effect on the place-1 card with the source id, so
 * nothing moves and just that card's effect plays.
 */
using System;
using UnityEngine;

//  说明：如果不变化只是改变内容文本
public class OtherEquip
{
    public string _action;
    //5 内容变化self解释还没能设置的道具安装后开始启动内容改变
    private int from;
    private int actType;
    private TileStateComponent _manager;
    public OtherEquip(string str,TileStateComponent manager)
    {
        _action = str;
        string[] actArray = _action.Split(',');
        from = int.Parse(actArray[3]);
        actType = int.Parse(actArray[4]);
        _manager = manager;
        DoAnime();
    }

    private void DoAnime()
    {
        _manager.AddState(new ShowTagEffect(from, 1));
    }
}

/*
 * Parses fields 3 and 4 and queues one parallel step for the source card. A ring trail flies from
 * it to the particle counter while a fade-out removes it; both states look the card up at place 1.
 */
using System;
using UnityEngine;

//  立刻启动建筑飞翔粒子轨迹消失
public class StartEquip
{
    public string _action;
    private int from;
    private int actType;
    private TileStateComponent _manager;
    public StartEquip(string actArr, TileStateComponent manager)
    {
        _action = actArr;
        string[] actArray = _action.Split(',');
        from = int.Parse(actArray[3]);
        actType = int.Parse(actArray[4]);
        _manager = manager;
        DoAnime();
    }

    private void DoAnime()
    {
        ParallelAnimeState vPar = new ParallelAnimeState();
        vPar.AddState(new MoveRingTrailState2(from));
        vPar.AddState(new FadeOutEffectState(from));
        _manager.AddState(vPar);
    }
}

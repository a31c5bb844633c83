/*
 * Parses one fission action string and, as soon as it is constructed, queues the animation for
 * particle counts changing on the shared TileStateComponent. Targets and counts arrive as
 * colon-separated lists that pair up by position. Each pair gets its own sequence: when the target
 * is the source card, its count text scales up and back down in place; otherwise a particle flies
 * from the source to the target card, whose count then scales. All sequences are grouped to run in
 * parallel, and that group is handed to a CheckFromItemState queued just before it.
 */
using System;
using UnityEngine;
using DG.Tweening;


//  说明需要新加个机队或者有多余机队到专属面板，进行位置体现
public class AddFissionPar
{
    public string _action;
    //820 -1
    private string target;
    //5
    private int from;
    //0
    private int actType;
    //1
    private string count;
    //4
    private int place;
    private TileStateComponent _manager;
    /// <summary>
    /// Expects at least seven comma-separated fields: index 2 holds colon-separated target ids, 3
    /// the source id, 4 the action type, 5 colon-separated counts and 6 the place. int.Parse throws
    /// on a non-numeric field, and the states are queued as a side effect of construction.
    /// </summary>
    public AddFissionPar(string actArr, TileStateComponent manager)
    {
        _action = actArr;
        string[] actArray = _action.Split(',');
        target = actArray[2];
        from = int.Parse(actArray[3]);
        actType = int.Parse(actArray[4]);
        count = actArray[5];
        place = int.Parse(actArray[6]);
        _manager = manager;
        DoAnime();
    }

    //粒子数量不同的改变需要动画体现
    private void DoAnime()
    {
        string[] tarArray = target.Split(':');
        string[] countArray = count.Split(':');
        // Unequal lengths queue nothing at all. Example: target "5:7", count "3:2" and from 5 give
        // an in-place change with 3 on card 5, plus a flight from 5 to 7 that scales card 7's
        // count text with 2.
        if (tarArray.Length != countArray.Length)
        {
            return;
        }
        ParallelAnimeState vParallel = new ParallelAnimeState();
        for (int i = 0; i < tarArray.Length; i++)
        {
            int ct = int.Parse(tarArray[i]);
            int cCount = int.Parse(countArray[i]);
            SequenceAnimeState vSequence = new SequenceAnimeState();
            if (i + 1 == tarArray.Length)
            {
                if (ct == from)
                {
                    // 目标就是来源，原地变化数量
                    vSequence.AddState(new ParallelAnimeState().AddState(new TxtCountScaleUpState(from, place, cCount, actType)).AddState(new ShowTagEffect(from, place)));
                    vSequence.AddState(new TxtCountScaleDownState(from, place));
                    vSequence.AddState(new DelaySetStartState(from, place, 0));
                }
                //粒子飞向目标
                else
                {
                    // For a different target, the flight and the source's tag effect play
                    // together. After that, the target's count text scales up and down while a
                    // DelaySetStartState with 0.7 runs beside it. The target's scale-up passes 0
                    // rather than actType.
                    vSequence.AddState(new ParallelAnimeState().AddState(new FlyParticleState(from, ct, place, actType)).AddState(new ShowTagEffect(from, place)));
                    ParallelAnimeState vPar = new ParallelAnimeState();
                    SequenceAnimeState vSeq = new SequenceAnimeState();
                    vSeq.AddState(new TxtCountScaleUpState(ct, place, cCount, 0));
                    vSeq.AddState(new TxtCountScaleDownState(ct, place));
                    vPar.AddState(vSeq);
                    vPar.AddState(new DelaySetStartState(ct, place, 0.7f));
                    vSequence.AddState(vPar);
                }
            }
            else
            {
                //如果目标相同,则原地变化
                if (ct == from)
                {
                    vSequence.AddState(new ParallelAnimeState().AddState(new TxtCountScaleUpState(from, place, cCount, actType)).AddState(new ShowTagEffect(from, place)));
                    vSequence.AddState(new TxtCountScaleDownState(from, place));
                    vSequence.AddState(new DelaySetStartState(from, place, 0));
                }
                else
                {
                    vSequence.AddState(new ParallelAnimeState().AddState(new FlyParticleState(from, ct, place, actType)).AddState(new ShowTagEffect(from, place)));
                    ParallelAnimeState vPar = new ParallelAnimeState();
                    SequenceAnimeState vSeq = new SequenceAnimeState();
                    vSeq.AddState(new TxtCountScaleUpState(ct, place, cCount, 0));
                    vSeq.AddState(new TxtCountScaleDownState(ct, place));
                    vPar.AddState(vSeq);
                    vPar.AddState(new DelaySetStartState(ct, place, 0.7f));
                    vSequence.AddState(vPar);
                }
            }
            vParallel.AddState(vSequence);
        }
        // The check state is queued first and receives the same parallel group, which is then
        // queued again to run after it.
        _manager.AddState(new CheckFromItemState(from, place, vParallel));
        _manager.AddState(vParallel);
    }
}

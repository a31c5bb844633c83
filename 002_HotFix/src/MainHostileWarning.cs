/*
 * Shows a scrolling banner that warns about hostile fleets. Awake wires the button, subscribes to
 * a per-second tick, hostile attack and delete events and a clean-all event. It also loads the
 * current hostile list, sorted by creation time. Every change to the list goes through
 * PostHostileFleetUpdated, which plays or closes the attack warning, activates or deactivates this
 * object, and starts the next scroll. Scrolling cycles through the fleets in turn through
 * curHostileIndex, and each finished tween starts the next one. The per-second tick refreshes the
 * countdown for the current fleet and removes it once its end time has passed.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class MainHostileWarning : JDBehaviour
{
	private Text textWarning;

    private Button btnMain;

    private Tweener tweener;

    List<P_FleetAction_common> hostileFleets = new List<P_FleetAction_common>();

    /// <summary>
    /// -1 means no fleet is selected. GetNextIndex turns -1 into 0 when fleets exist.
    /// </summary>
    int curHostileIndex = -1;

    /// <summary>
    /// Set from the current fleet's aim_pos by OnUpdateSecond. It keeps its default of 0 until the
    /// first tick for a fleet.
    /// </summary>
    int _underAttackPos;

	public override void Awake()
	{
		textWarning = transform.FindText("Mask/Text_Warning");
		btnMain = transform.FindButton("Btn_Main");
		// Uses the fleet currently scrolling. It switches to the World scene, targets the fleet's
		// end cid and requests the local map at _underAttackPos. If the reply is non-empty, the
		// join-battle dialog opens with its first entry.
		btnMain.onClick.AddListener(()=> 
		{
            P_FleetAction_common fleet = GetFleetByIndex(curHostileIndex);
            if (fleet != null)
            {
                _GameSceneManager.Instance.SwitchScene("World");
                WorldTrigger.Inst.SetNextTargetPos(fleet.GetEndCid());
                WorldNetwork.Inst.getLocalMapByPos(_underAttackPos, false, (data, action) =>
                {
                    if (data != null && data.Count > 0)
                    {
                        DialogManager.Show<_D_JoinBattle>().OnShow(data[0]);
                    }
                });
            }
        });
        TimeManager.Instance.TimePassSecond += OnUpdateSecond;
        Singleton<WorldFleetInfo>.Instance.onHostileAttack += OnHostileAttack;
        Singleton<WorldFleetInfo>.Instance.onHostileDelete += OnHostileDelete;
		EventCenter.Instance.FleetAction_CleanAll.AddListener ( ClearAllHostileWarning );
        // The loaded list is sorted in place, and PostHostileFleetUpdated then sets the initial
        // visibility and starts the first scroll.
        hostileFleets = Singleton<WorldFleetInfo>.Instance.GetHostileFleesInfo();
        // Sorts ascending by creation timestamp, oldest first. Equal timestamps compare as 0, and
        // List.Sort does not promise to keep their order.
        hostileFleets.Sort((a, b) => {
            if (a.GetCreateTs() < b.GetCreateTs())
                return -1;
            else if(a.GetCreateTs() == b.GetCreateTs())
                return 0;
            else
                return 1;
        });
        PostHostileFleetUpdated();
    }

	public void ClearAllHostileWarning ()
	{
		hostileFleets.Clear ();
		PostHostileFleetUpdated ();
	}

    P_FleetAction_common GetFleetByIndex(int index)
    {
        if (index >= 0 && index < hostileFleets.Count)
            return hostileFleets[index];
        return null;
    }

    /// <summary>
    /// Wraps round-robin. With 3 fleets, -1→0, 0→1, 1→2 and 2→0. An empty list gives -1.
    /// </summary>
    int GetNextIndex(int curIndex)
    {
        if (hostileFleets.Count == 0)
            return -1;
        if (curIndex >= hostileFleets.Count - 1)
            return 0;
        return curIndex + 1;
    }

    /// <summary>
    /// An entry with the same id code is removed so that the new fleet replaces it. An entry with
    /// another id but the same gtid makes the method return early: the new fleet is not added and
    /// no update is posted.
    /// </summary>
    void OnHostileAttack(P_FleetAction_common fleet)
    {
        for (int i = 0; i < hostileFleets.Count; i++)
        {
            P_FleetAction_common info = hostileFleets[i];
            // 判断行动id是否一样
            if (info.GetIdCode() == fleet.GetIdCode())
            {
                hostileFleets.RemoveAt(i);
            }
            else
            {
                // 判断是否是同一个队伍
                if (info.gtid == fleet.gtid)
                {
                    return;
                }
            }
        }
        hostileFleets.Add(fleet);
        PostHostileFleetUpdated();
    }

    /// <summary>
    /// Removes entries whose id code matches. It posts an update even when nothing was removed,
    /// which also advances the scroll.
    /// </summary>
    void OnHostileDelete(P_FleetAction_common fleet)
    {
        for (int i = 0; i < hostileFleets.Count; i++)
        {
            P_FleetAction_common info = hostileFleets[i];
            if (info.GetIdCode() == fleet.GetIdCode())
            {
                hostileFleets.RemoveAt(i);
            }
        }
        PostHostileFleetUpdated();
    }

    /// <summary>
    /// Every call advances to the next fleet. An emptied list instead hides the object and resets
    /// the index to -1, so the next fleet starts from 0.
    /// </summary>
    void PostHostileFleetUpdated()
    {
        if (hostileFleets.Count > 0)
        {
            TO_Report.Inst.PlaySound(10008);
            WarningUI.ShowAttackWarning();
        }
        else
        {
            WarningUI.CloseAttackWarning();
        }

        if (UpdateActive() == false)
        {
            curHostileIndex = -1;
            return;
        }

        PlayScrollEffect();
    }

    /// <summary>
    /// The whole banner object is active exactly when at least one fleet is listed.
    /// </summary>
    bool UpdateActive()
    {
        bool isActive = hostileFleets.Count > 0;
        gameObject.SetActive(isActive);
        return isActive;
    }

    /// <summary>
    /// Each pass kills the old tween, puts the text at x = 688, and slides it linearly to
    /// -preferredWidth over 6 s. On completion it calls itself, so with 3 fleets each one is shown
    /// for 6 s in turn.
    /// </summary>
    void PlayScrollEffect()
    {
        curHostileIndex = GetNextIndex(curHostileIndex);

        if (curHostileIndex < 0)
            return;

        P_FleetAction_common fleet = GetFleetByIndex(curHostileIndex);
        if (fleet == null)
            return;

        textWarning.text = GetAttackText(fleet, TimeManager.ServerTimestamp);

        if (tweener != null)
        {
            tweener.Kill();
        }
        Transform trans = textWarning.transform;
        Vector3 pos = trans.localPosition;
        pos.x = 688;
        trans.localPosition = pos;
        tweener = trans.DOLocalMoveX(-textWarning.preferredWidth, 6).SetEase(Ease.Linear);
        tweener.OnComplete(PlayScrollEffect);
    }

    /// <summary>
    /// Only the fleet currently on screen is checked. At ts equal to the end time it still shows 0
    /// seconds left. One second later it is deleted, which reposts and moves on to the next fleet.
    /// </summary>
    void OnUpdateSecond(long ts)
    {
        if (curHostileIndex < 0)
            return;

        P_FleetAction_common fleet = GetFleetByIndex(curHostileIndex);
        if (fleet == null)
            return;

        if (fleet.GetEndTs() - ts >= 0)
        {
            _underAttackPos = fleet.aim_pos;
            textWarning.text = GetAttackText(fleet, ts);
        }
        else
        {
            OnHostileDelete(fleet);
        }
    }

    /// <summary>
    /// When aim_pos is not the player's castle, the text names the attacker, the start coordinates,
    /// the base type looked up from _underAttackPos and the battle kind. Otherwise it uses the
    /// shorter main-base form. Both forms end with the remaining time.
    /// </summary>
    string GetAttackText(P_FleetAction_common fleet, long ts)
    {
        var r1 = fleet.GetStartPos();
        long leftSeconds = fleet.GetEndTs() - ts;
        if (fleet.aim_pos != Uinfo.Instance.Player.Info.castle_id)
            return string.Format("<Color=#ff3333ff>[{0}]</Color> ", Lang.Get("警报")) + string.Format(Lang.Get("{0}[{1},{2}]对我方的{3}发起{4}"), fleet.atk_uname, r1.x, r1.y, GameText.GetBaseName(Uinfo.Instance.Moon.PlanetIDtoBaseType(_underAttackPos)), GetTheNameOfBaseBattle(fleet.atk_base_type)) + " " + GLobal.TimeFormat(leftSeconds, false, true);
        else
            return string.Format("<Color=#ff3333ff>[{0}]</Color> ", Lang.Get("警报")) + string.Format(Lang.Get("{0}对我方基地发起{1}"), fleet.atk_uname, GetTheNameOfBaseBattle(fleet.atk_base_type), r1.x, r1.y) + " " + GLobal.TimeFormat(leftSeconds, false, true);
    }

    /// <summary>
    /// Maps the attack type to a localized label: 1 is a single attack, 2 and 3 share the
    /// cooperative label, 4 is a single attack without plunder, and any other value gets the
    /// generic label.
    /// </summary>
    string GetTheNameOfBaseBattle(int type)
    {
        string battle = null; ;
        switch (type)
        {
            case 1:
                battle = Lang.Get("单人攻击");
                break;
            case 2:
            case 3:
                battle = Lang.Get("合作攻击");
                break;
            case 4:
                battle = Lang.Get("单人攻击(不掠夺)");
                break;
            default:
                battle = Lang.Get("攻击");
                break;
        }
        return battle;
    }
}

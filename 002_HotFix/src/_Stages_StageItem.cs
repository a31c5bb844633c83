/*
 * Represents one stage node on the rebel stage map: a line from the previous node, plus a boss
 * view and a normal view, with type 2 using the boss view. OnCreate must run first to build the
 * sub-views from child transforms. SetInfo then stores the config and state and sets Inited, which
 * gates RefreshUI and InitLine. The click, reward position, effect and percentage methods go to
 * whichever view is active, checking the boss view first.
 */
using UnityEngine;

public class _Stages_StageItem
{
    [Tooltip("路径")]
    [SerializeField] _StageItem_Line _line;

    [Tooltip("boss叛军")]
    [SerializeField] _StageItem_Boss _itemBoss;
    [Tooltip("普通叛军")]
    [SerializeField] _StageItem_Normal _itemNormal;
    [Tooltip("对应实体")]
    [SerializeField]public Transform transform;

    _Stages_StageItem _beforeStage;
    public cfg_rebel_dungeon _info { get; private set; }
    public P_Rebel_state _rebel_state { get; private set; }
    public bool Inited { get; private set; }

    private void Clean()
    {
        Inited = false;
        // Clears Inited, so RefreshUI and InitLine do nothing until SetInfo runs again.
        _line.Hide();
        _itemBoss.gameObject.SetActive(false);
        _itemNormal.gameObject.SetActive(false);
    }

    public void RefreshUI()
    {
        if (!Inited)
            return;
        if (_info.type == 2)
        {
            _itemBoss.SetInfo(_info, _rebel_state);
            _itemNormal.gameObject.SetActive(false);
        }
        else
        {
            _itemNormal.SetInfo(_info, _rebel_state);
            _itemBoss.gameObject.SetActive(false);
        }
    }

    public void SetInfo(cfg_rebel_dungeon info, P_Rebel_state detail_info)
    {
        transform.gameObject.SetActive(true);
        // Both views are hidden before RefreshUI, so the view for the other type does not stay
        // visible.
        _itemBoss.gameObject.SetActive(false);
        _itemNormal.gameObject.SetActive(false);
        Inited = true;
        _info = info;
        _rebel_state = detail_info;
        RefreshUI();
    }

    public void SetEmpty()
    {
        Clean();
    }

    public void SetDefault()
    {
        _itemBoss.SetEmpty(false);
        _itemNormal.SetEmpty(false);
    }

    public void SetClear()
    {
        // Unlike SetEmpty, SetClear also drops the stored data and puts both views in their empty
        // state.
        _info = null;
        _rebel_state = null;
        _itemBoss.SetEmpty(true);
        _itemNormal.SetEmpty(true);
        Clean();
    }

    public void InitLine(_Stages_StageItem beforeStage)
    {
        if (!Inited)
            return;
        _beforeStage = beforeStage;
        if (beforeStage == null)
        {
            // The first stage has no predecessor, so it shows no line.
            _line.transform.gameObject.SetActive(false);
            return;
        }
        _line.transform.gameObject.SetActive(true);
        // The last argument is true when this stage's mid does not exceed the player's next_rebel.
        // For example, mid 5 with next_rebel 7 gives true.
        _line.Init(_beforeStage.transform.position, transform.position, _info.mid <= Uinfo.Instance.Stage.RebelInfo.next_rebel);
    }

    public void SetTransitionAnime(_Stages_StageItem beforeStage)
    {
        // The animation plays only when state exists and win_count is 0 or 1.
        if (_rebel_state == null || _rebel_state.win_count > 1)
        {
            return;
        }
        _line.InitByAnime(beforeStage, this);
    }

    public void StopTransitionAnime()
    {
        _line.StopAnime();
    }

    public void OnCreate(Transform t)
    {
        transform = t;
        _line = new _StageItem_Line(transform.Find("Line"));
        _itemBoss = new _StageItem_Boss();
        _itemNormal = new _StageItem_Normal();
        _itemBoss.OnCreate(transform.Find("Boss"));
        _itemNormal.OnCreate(transform.Find("Normal"));
    }

    public void ClickAttack()
    {
        if(_itemBoss.gameObject.activeSelf)
        {
            _itemBoss.Click();
        }
        else if (_itemNormal.gameObject.activeSelf)
        {
            _itemNormal.Click();
        }
    }

    /// <summary>
    /// 通关奖励飞出的位置点
    /// </summary>
    /// <returns></returns>
    public Vector3 GetRewardIconPos()
    {
        if (_itemBoss.gameObject.activeSelf)
        {
            return _itemBoss.GetRewardIconPos();
        }
        else if (_itemNormal.gameObject.activeSelf)
        {
            return _itemNormal.GetRewardIconPos();
        }
        // Vector3.zero is returned when neither view is active.
        return Vector3.zero;
    }

    public void AddEffectToRebel()
    {
        if (_itemBoss.gameObject.activeSelf)
        {
            _itemBoss.AddEffectToRebel(2);
        }
        else if (_itemNormal.gameObject.activeSelf)
        {
            _itemNormal.AddEffectToRebel(2);
        }
    }

    public void DoPercentCountDown(int newPercent)
    {
        if (_rebel_state != null)
        {
            // The new percentage is written into the stored state object before the view shows it.
            _rebel_state.hp_percentage = newPercent;
        }
        if (_itemBoss.gameObject.activeSelf)
        {
            _itemBoss.ShowPercent(true);
        }
        else if (_itemNormal.gameObject.activeSelf)
        {
            _itemNormal.ShowPercent(true);
        }
    }
}

/*
 * Builds the tactic research tree and the panel for the research in progress. Each
 * _StateTacticListItem is one glory-level row holding six _StateTacticItem slots. The row first
 * blanks every slot, then fills the slots named by the config for showable tactics, keeping one
 * entry per tactic type. Each filled slot shows its lock, max or upgrade state, and stretches a
 * lit or dark link line back to its prerequisite's row. _StateTacticStudying shows the active
 * research team, or an empty state when there is none.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

//荣耀等级
public class _StateTacticListItem : ListItem
{
    /// <summary>
    /// Six slots in fixed order; index 0 is icon01, which matches the 1-based positions from the
    /// config.
    /// </summary>
    List<_StateTacticItem> _listItems;
    Slider _sliderProcess;
    JDText _textLv;

    int _gloryLv;

    public override void OnCreate()
    {
        _listItems = new List<_StateTacticItem>()
        {
            transform.Find("icon01").gameObject.AddBehaviour<_StateTacticItem>(),
            transform.Find("icon02").gameObject.AddBehaviour<_StateTacticItem>(),
            transform.Find("icon03").gameObject.AddBehaviour<_StateTacticItem>(),
            transform.Find("icon04").gameObject.AddBehaviour<_StateTacticItem>(),
            transform.Find("icon05").gameObject.AddBehaviour<_StateTacticItem>(),
            transform.Find("icon06").gameObject.AddBehaviour<_StateTacticItem>(),
        };

        _sliderProcess = transform.Find<Slider>("Slider01");
        _textLv = transform.Find<JDText>("Image/Lv");
    }

    /// <summary>
    /// Sets the row's glory level, then redraws the progress bar and the slots; both steps read
    /// _gloryLv.
    /// </summary>
    public void Refresh(int gloryLv)
    {
        _gloryLv = gloryLv;
        RefreshGlory();
        RefreshStudyList();
    }

    //刷新荣耀信息
    void RefreshGlory()
    {
        _textLv.text = Lang.Get("Lv.{0}", _gloryLv);

        //荣耀经验进度
        int nowLv = Singleton<LeagueInfo>.Instance.GloryInfo.p_lv;
        int nowValue = Singleton<LeagueInfo>.Instance.GloryInfo.p_value;
        // The bar comes from the player's current glory level and value, measured against this
        // row's level.
        _sliderProcess.value = Cfg.State.GetGloryExpDirectionPercent(nowLv, _gloryLv, nowValue);
    }

    //刷新研究信息
    void RefreshStudyList()
    {
        //这一行都先设置成空白
        for (int i = 0; i < _listItems.Count; i++)
        {
            // Every slot is reset first, so a slot with no matching tactic stays blank or free.
            _listItems[i].RefreshBlank(_gloryLv, i + 1);
        }

        List<cfg_nation_tactical> tacticList = Cfg.StateTactic.GetStudyListByGloryLv(_gloryLv);
        //cfg中会存有每个等级未解锁的战术，针对这种战术，只需要取第一个即可
        HashSet<int> typeHadCheck = new HashSet<int>();
        for (int i = 0; i < tacticList.Count; i++)
        {
            cfg_nation_tactical data = tacticList[i];
            // Entries hidden by CheckCanShow, and any type already placed in this row, are
            // skipped, so the first showable entry of each type wins.
            if (!data.CheckCanShow() || typeHadCheck.Contains(data.type))
            {
                continue;
            }

            // A finished level is skipped while its type still has unfinished levels, leaving the
            // slot to a later entry of that type; once the whole type is finished, the finished
            // entry is shown.
            if (Singleton<StateTacticInfo>.Instance.IsStudyFinished(data.id) &&
                !Cfg.StateTactic.IsStudyTypeFinished(data.id))
            {
                continue;
            }
            typeHadCheck.Add(data.type);

            int pos = Cfg.StateTactic.GetTacticPosInStudy(data.type);
            // Positions are 1-based: position 1 fills _listItems[0].
            _listItems[pos-1].Refresh(data);
        }
    }
}

public class _StateTacticItem : JDBehaviour
{
    GameObject _objBusy;
    GameObject _objFree;

    Image _icon;
    JDText _textLv;
    JDText _textName;
    GameObject _objUp;
    GameObject _objLock;
    Button _btn;
    RectTransform _linkLine;
    RectTransform _linkLineLock;

    cfg_nation_tactical _data;
    TacticStudyStatus _status;
    
    /// <summary>
    /// Line-length constants for the link lines: one full row is 448, reaching slots 1–3 adds 284,
    /// and reaching slots 4–6 adds 88. The locked set uses the same numbers.
    /// </summary>
    int _wholeLvHeight = 448;
    int _toFirstLineHeight = 284;
    int _toSecondLineHeight = 88;
    int _wholeLvHeightLock = 448;
    int _toFirstLineHeightLock = 284;
    int _toSecondLineHeightLock = 88;
    
    public override void Awake()
    {
        _btn = transform.GetComponent<Button>();
        _objBusy = transform.Find("Busy").gameObject;
        _objFree = transform.Find("Free").gameObject;

        _icon = transform.Find<Image>("Busy/Icon");
        _textLv = transform.Find<JDText>("Busy/Lv");
        _textName = transform.Find<JDText>("Busy/Text");
        _objUp = transform.Find("Busy/ImageUp").gameObject;
        _objLock = transform.Find("Busy/Lock").gameObject;
        _linkLine = transform.Find<RectTransform>("LinkLine");
        _linkLineLock = transform.Find<RectTransform>("LinkLineLock");

        // A click does nothing on a blank slot. A locked slot shows a message that depends on
        // whether the glory level is reached; any other state opens the study dialog for this
        // tactic.
        _btn.onClick.AddListener(() =>
        {
            if (_data == null)
            {
                return;
            }

            if (_status == TacticStudyStatus.Lock)
            {
                if (Singleton<LeagueInfo>.Instance.GloryInfo.p_lv < _data.need_prospers_lv)
                {
                    MessageManager.Show(Lang.Get("战术未解锁"));
                }
                else
                {
                    MessageManager.Show(Lang.Get("完成国家挑战后解锁"));
                }
                return;
            }

            DialogManager.Show<_D_Top_StudyTactic>().OnShow(_data.id);
        });
    }

    public void Refresh(cfg_nation_tactical data)
    {
        _data = data;
        int id = _data.id;
        _objBusy.SetActive(true);
        _objFree.SetActive(false);

        _textLv.text = Cfg.StateTactic.GetStudyLvFormat(id);
        _textName.text = _data.name;
        _icon.sprite = Cfg.StateTactic.GetStudyIcon(id);

        // The lock and upgrade markers are reset before the status check, because a reused slot
        // may still show them.
        _objLock.SetActive(false);
        _objUp.SetActive(false);
        _status = Singleton<StateTacticInfo>.Instance.GetTacticStudyStatus(id);
        if (_status == TacticStudyStatus.Lock)
        {
            _objLock.SetActive(true);
            // A locked tactic shows its challenge number only when the glory level is met,
            // need_tid is positive and that glory mission is unfinished; otherwise it shows the
            // generic locked text.
            if (Singleton<LeagueInfo>.Instance.GloryInfo.p_lv >= data.need_prospers_lv &&
                data.need_tid > 0 &&
                !Singleton<LeagueInfo>.Instance.GloryInfo.IsGloryMissionFinished(data.need_tid))
            {
                _textLv.text = Lang.Get("国家挑战{0}", data.need_tid);
            }
            else
            {
                _textLv.text = Lang.Get("战术未解锁");
            }
        }
        else if (_status == TacticStudyStatus.Finished)
        {
            _textLv.text = Lang.Get("Lv.MAX");
        }
        else if (_status == TacticStudyStatus.Unlock)
        {
            _objUp.SetActive(Singleton<StateTacticInfo>.Instance.CanStudyStart(id));
        }  

        //处理连接线
        if (data.need_pre_id == 0)
        {
            _linkLine.gameObject.SetActive(false);
            _linkLineLock.gameObject.SetActive(false);
            return;
        }

        {
            cfg_nation_tactical preData = Cfg.StateTactic.GetStudyData(data.need_pre_id);
            // lvDiff is how many glory rows separate this tactic from its prerequisite.
            int lvDiff = data.need_prospers_lv - preData.need_prospers_lv;
            int pos = Cfg.StateTactic.GetTacticPosInStudy(preData.type);
            //需要亮的情况
            if (Singleton<StateTacticInfo>.Instance.GetTacticStudyStatus(preData.id) != TacticStudyStatus.Lock)
            {
                // Example: a prerequisite one row up (lvDiff 1) in slot 2 gives 448*0 + 284 = 284;
                // two rows up in slot 5 gives 448*1 + 88 = 536.
                int lineLength = _wholeLvHeight * (lvDiff-1) + (pos > 3 ? _toSecondLineHeight : _toFirstLineHeight);
                _linkLine.gameObject.SetActive(true);
                _linkLineLock.gameObject.SetActive(false);
                _linkLine.sizeDelta = new Vector2(lineLength, _linkLine.sizeDelta.y);
            }
            //需要暗的情况
            else
            {
                int lineLength = _wholeLvHeightLock * (lvDiff-1) + (pos > 3 ? _toSecondLineHeightLock : _toFirstLineHeightLock);
                _linkLine.gameObject.SetActive(false);
                _linkLineLock.gameObject.SetActive(true);
                _linkLineLock.sizeDelta = new Vector2(lineLength, _linkLineLock.sizeDelta.y);
            }
        }
    }

    //空白的
    public void RefreshBlank(int gloryLv, int pos)
    {
        _data = null;
        _objBusy.SetActive(false);
        // Free is shown only where the config leaves this level and position unoccupied.
        _objFree.SetActive(!Cfg.StateTactic.IsStudyPosOccupied(gloryLv, pos));
        _linkLine.gameObject.SetActive(false);
        _linkLineLock.gameObject.SetActive(false);
    }
}

//当前研究的
public class _StateTacticStudying : JDBehaviour
{
    Image _icon;
    JDText _textName;
    Slider _sliderProcess;
    JDText _textProcess;
    Button _btnSpeedUp;
    GameObject _objBusy;
    GameObject _objFree;

    P_ProduceItem _teamInfo;

    public override void Awake()
    {
        _icon = transform.Find<Image>("Busy/Icon/Icon");
        _textName = transform.Find<JDText>("Busy/TextTechName");
        _sliderProcess = transform.Find<Slider>("Busy/Slider");
        _textProcess = transform.Find<JDText>("Busy/Slider/TextLeftTime");
        _btnSpeedUp = transform.Find<Button>("Busy/BtnSpeedup");
        _objBusy = transform.Find("Busy").gameObject;
        _objFree = transform.Find("Free").gameObject;

        _btnSpeedUp.onClick.AddListener(() =>
        {
            if (null == _teamInfo)
            {
                return;
            }
            DialogManager.Show<_D_SelectSpeedUp>().OnShowStudyTactic(_teamInfo);
        });
    }
    
    public void Refresh(P_ProduceItem teamInfo)
    {
        // With no team, only the free state shows and the method ends before reading any config.
        if (null == teamInfo)
        {
            _objBusy.SetActive(false);
            _objFree.SetActive(true);
            return;
        }

        _teamInfo = teamInfo;
        _objBusy.SetActive(true);
        _objFree.SetActive(false);
        
        //获取研究表数据
        cfg_nation_tactical data =
            Cfg.StateTactic.GetStudyData(teamInfo.nid);
        _textName.text = Lang.Get("{0} Lv.{1}", data.name, data.lv);
        _icon.sprite = Cfg.StateTactic.GetStudyIcon(data.id);

        int time = teamInfo.left_time;
        _textProcess.text = GLobal.TimeFormat(time, true, true);
        // Progress is the elapsed fraction: 30 of 120 seconds left gives 1 - 0.25 = 0.75.
        _sliderProcess.normalizedValue = 1 - ((float) time / teamInfo.total_time);
    }
}

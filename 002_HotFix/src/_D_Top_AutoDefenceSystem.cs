/*
 * A popup listing the skills linked to the overload_node remain at its current level, each row
 * able to switch the linked auto defence on or off. The bottom area shows either a button to the
 * remains overview or a countdown for the FatigueDurationSumOn buff, depending on whether that
 * buff is active. The countdown hangs off TimeManager's per-second event from OnCreate and redraws
 * only while the dialog shows and the countdown is visible.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class _D_Top_AutoDefenceSystem : Dialog
{
    Button _btnClose;
    Button _btnOpenRemain;
    ListView _listView;

    GameObject _objCountDown;
    JDText _textCountDown;

    public override bool IsFullScreen()
    {
        return false;
    }

    public override bool NeedBlurBackground()
    {
        return false;
    }

    protected override void InitRef()
    {
        _btnClose = transform.Find("CloseButton").GetComponent<Button>();
        _listView = ListView.Create<_AutoDefenceSysItem>(transform.Find("Main/List/ScrollView"));

        _btnOpenRemain = transform.Find("Main/Bottom/ButtonOpenFunc").GetComponent<Button>();
        _objCountDown = transform.Find("Main/Bottom/Text").gameObject;
        _textCountDown = transform.Find("Main/Bottom/Text/TextCountDown").GetComponent<JDText>();
    }

    protected override void OnCreate()
    {
        _btnOpenRemain.onClick.AddListener(() =>
        {
            DialogManager.Show<_D_RemainsOverView>().OnShow(xmas_remian_ui_type.area);
        });

        // The subscription lasts for the dialog's lifetime, so OnCountDown checks IsShowing
        // itself.
        TimeManager.Instance.TimePassSecond += OnCountDown;
    }

    public void OnShow()
    {
        UpdateSkill();
        UpdateButton();

        // Called once right away so the countdown text is set before the first tick; the argument
        // is not used.
        OnCountDown(0);
    }

    public override void Reshow()
    {
        OnShow();
    }

    void OnCountDown(long t)
    {
        if(IsShowing && _objCountDown.activeSelf)
        {
            // The remaining time is buff end minus server time, e.g. end 1000 and now 940 give 60.
            // A finished buff gives a negative value, which is clamped to 0.
            long leftTime = Singleton<RemainsEffInfo>.Instance.GetBuffEndTsByType( (int)base_effect_type.FatigueDurationSumOn) - TimeManager.ServerTimestamp;
            _textCountDown.text = GLobal.TimeFormat(Math.Max(0, leftTime), false);
        }
    }
    
    void UpdateSkill()
    {
        _listView.Clear();
        // If the player has no such remain, the list stays empty.
        P_Remain remain = Singleton<RemainsInfo>.Instance.GetRemainByMtid((int)remain_type.overload_node,false);
        if (remain != null)
        {
            List<cfg_remain_link_skill> cfgRemainSkill = Cfg.Remains.GetBaseLinkSkillsByRemainLv(remain.lv);
            for (int i = 0; i < cfgRemainSkill.Count; i++)
            {
                _listView.AddItem<_AutoDefenceSysItem>().Refresh(cfgRemainSkill[i]);
            }
        }
    }

    void UpdateButton()
    {
        // The button and the countdown are mutually exclusive: the button shows only while the
        // buff is inactive.
        _btnOpenRemain.gameObject.SetActive(!Singleton<RemainsEffInfo>.Instance.IsBuffTypeActive( (int)base_effect_type.FatigueDurationSumOn));
        _objCountDown.SetActive(Singleton<RemainsEffInfo>.Instance.IsBuffTypeActive( (int)base_effect_type.FatigueDurationSumOn));
    }
}


class _AutoDefenceSysItem : ListItem
{
    JDText _textName;
    Image _icon;
    Image _iconQua;
    GameObject _startTag;
    JDText _textDesc;
    Button _btnOpenFunc;
    Button _btnCloseFunc;

    cfg_remain_link_skill _data;

    public override void OnCreate()
    {
        _icon = transform.Find("Icon/Img_icon").GetComponent<Image>();
        _iconQua = transform.Find("Icon/Img_qua").GetComponent<Image>();
        _textName = transform.Find("Title").GetComponent<JDText>();
        _textDesc = transform.Find("Desc").GetComponent<JDText>();
        _startTag = transform.Find("Icon/ObjTag").gameObject;
        _btnOpenFunc = transform.Find("_btnOpen").GetComponent<Button>();
        _btnCloseFunc = transform.Find("_btnClose").GetComponent<Button>();

        _btnOpenFunc.onClick.AddListener(() =>
        {
            // The open button sends 0 and the close button sends 1. After each request completes,
            // the row redraws from the stored _data.
            Singleton<RemainsInfo>.Instance.SetRemainLinkDefenseSystem(0,()=> {
                Refresh(_data);
            });
        });

        _btnCloseFunc.onClick.AddListener(() =>
        {
            Singleton<RemainsInfo>.Instance.SetRemainLinkDefenseSystem(1,()=> {
                Refresh(_data);
            });
        });
    }

    public void Refresh(cfg_remain_link_skill data)
    {
        _data = data;
        // Every row uses the same quality colour, level 3.
        _iconQua.color = _ColorConfig.GetQuaColorHSV(3);
        _textDesc.text = data.desc;
        // The tag and the two buttons follow a single shared flag, so all rows show the same
        // on/off state.
        _startTag.SetActive(Singleton<RemainsInfo>.Instance.IsOpenRemainLinkAutoDefence);
        _btnCloseFunc.gameObject.SetActive(Singleton<RemainsInfo>.Instance.IsOpenRemainLinkAutoDefence);
        _btnOpenFunc.gameObject.SetActive(!Singleton<RemainsInfo>.Instance.IsOpenRemainLinkAutoDefence);
    }
}

/*
 * Shows the upgrade view for a captain equipment group: quality tabs, the chosen piece's materials
 * and build time, and a produce button. OnShow fetches production team 13 and builds the tabs. Tab
 * switches rebuild the view for the group's piece at the new quality. The produce button checks
 * materials and whether the team is free, then asks the team to produce, first asking for
 * confirmation when GetCostEquipInfo returns a piece with a nonzero index.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class _D_CaptEquipReform:Dialog
{
    /// <summary>
    /// The piece shown now; RefreshEquipView overwrites it, so tab switches and the produce button
    /// act on the last viewed quality.
    /// </summary>
    private cfg_commander_equip _chooseData;
    private _CaptEquipReformItem _item;
    private ListView _needList;
    private Text _time1;
    private Text _time2;
    private Button _produce;
    private Text _note;

    //用于升级
    private TabBtnHelper _quaBtns;//用于升级
    private CaptEquipProduceInfo _proInfo;
    private Button _closeBtn;

    protected override void InitRef()
    {
        RectTransform tabBtn = transform.Find<RectTransform>("Main/Btn_tabs");
        var tabBtnModel = tabBtn.GetChild(0).gameObject;
        _quaBtns = new TabBtnHelper(tabBtn, tabBtnModel);

        _item = new _CaptEquipReformItem(transform.Find("Main/ListItem"));
        RectTransform need = transform.Find<RectTransform>("Main/Icon");
        _needList = ListView.Create<_CaptEquipNeedItem>(need, need.GetChild(0).gameObject);
        _time1 = transform.Find<Text>("Main/NormalView/Image/TextNeedTime");
        _time2 = transform.Find<Text>("Main/NormalView/Image/TextActualTime");
        _produce = transform.Find<Button>("Main/NormalView/Btn_produce");
        _note = transform.Find<Text>("Main/Text_note");
        _closeBtn = transform.Find<Button>("CloseButton");
    }

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void OnCreate()
    {
        _quaBtns.OnTabSwitch += SwitchQua;
        _produce.onClick.AddListener(() =>
        {
            // Each check shows its own alert and stops the click when it fails.
            if (!CheckMatEnough())
            {
                return;
            }

            if (!CheckProduceTeamEnough())
            {
                return;
            }

            P_CaptEquip info = Singleton<CaptEquipInfo>.Instance.GetCostEquipInfo(_chooseData);
            // With no cost piece, or one whose index is 0, production starts at once; otherwise it
            // waits for a confirmation that names that piece.
            if (info == null || info.index == 0)
            {
                _proInfo.Produce(_chooseData.id, info);
            }
            else
            {
                cfg_commander_equip data = Cfg.CaptEquip.GetData(info.id);
                _AlertYesNo d = Alert.YesNo(
                    Lang.Get("确定将<color={0}>{1}</color>送往{2}进行升级么？",
                        _ColorConfig.GetQuaColorText(data.qua), data.e_name, Cfg.Building.GetBuildingName(13)));
                d.SetYesCallback(() =>
                {
                    d.Close();
                    _proInfo.Produce(_chooseData.id, info);
                });
            }

            // Runs whether or not a confirmation is pending, so the dialog closes as soon as both
            // checks pass.
            Close();
        });
        EventCenter.Instance.UpdatePlayerItem.AddListener(() =>
        {
            if (IsShowing)
            {
                RefreshEquipView(_chooseData);
            }
        });
        _closeBtn.onClick.AddListener(Close);
    }

    /// <summary>
    /// The info returns a short item, or null when nothing is missing. Item 400 and items without
    /// an ItemGet entry get only an OK alert; others offer a button that opens the get-item dialog
    /// for the missing id and count.
    /// </summary>
    private bool CheckMatEnough()
    {
        P_Item info = Singleton<CaptEquipInfo>.Instance.CheckMatEnough(_chooseData);
        if (info != null)
        {
            ItemForShow item = ItemForShow.Create(info.id, info.count);
            string shortageText = string.Format(Lang.Get("<color={0}>{1}</color>数量不足"),
                _ColorConfig.GetQuaColorText(item.GetQua()), item.GetName());
            if (info.id == 400 || !Cfg.ItemGet.ContainsKey(info.id))
            {
                Alert.Ok(shortageText);
            }
            else
            {
                _AlertYesNo alert = Alert.YesNo(shortageText);
                alert.SetYesButonText(Lang.Get("去获取"));
                alert.SetYesCallback(() =>
                {
                    DialogManager.Show<_D_GetCaptEquipItem>().OnShow(info.id, info.count);
                    alert.Close();
                });
            }

            return false;
        }

        return true;
    }

    private bool CheckProduceTeamEnough()
    {
        // A busy team blocks production, and the alert names the piece it is making.
        if (_proInfo.IsNotFree())
        {
            int eid = _proInfo.GetMakingEid();
            cfg_commander_equip data = Cfg.CaptEquip.GetData(eid);
            Alert.Ok(Lang.Get("请等待<color={0}>{1}</color>打造完成",
                _ColorConfig.GetQuaColorText(data.qua), data.e_name));
            return false;
        }
        return true;
    }

    private void RefreshTab(int qua)
    {
        // Looks up the piece of the same group at the given quality.
        int eid = Cfg.CaptEquip.GetEquipByEidQua(_chooseData.id, qua);
        cfg_commander_equip data = Cfg.CaptEquip.GetData(eid);
        RefreshEquipView(data);
    }

    private void SwitchQua(int oldQua, int newQua)
    {
        RefreshTab(newQua);
    }
    
    /// <summary>
    /// _proInfo must be set here before any produce click reaches CheckProduceTeamEnough.
    /// </summary>
    public void OnShow(cfg_commander_equip data)
    {
        _proInfo = (CaptEquipProduceInfo)Uinfo.Instance.Produce.GetProduceTeam(13);
        _chooseData = data;
        SetTabBtns();
    }

    private void RefreshEquipView(cfg_commander_equip equip)
    {
        _chooseData = equip;
        _item.Refresh(equip);
        _needList.Clear();

        P_Item[] items = equip.needItems;
        // Always adds six need slots and pads with null entries past the configured items, so a
        // config with more than six items shows only the first six.
        for (int i = 0; i < 6; i++)
        {
            if (i < items.Length)
            {
                _needList.AddItem<_CaptEquipNeedItem>().Refresh(items[i]);
            }
            else
            {
                _needList.AddItem<_CaptEquipNeedItem>().Refresh(null);
            }
        }

        float acc = Singleton<BuffInfo>.Instance.GetCaptEquipMakeAcc();
        // The speed bonus divides the base time: 3600 s with acc 0.2 gives 3000 s, rounded down.
        int actualTime = Mathf.FloorToInt(equip.make_time / (1 + acc));
        _time1.text = string.Format(Lang.Get("原始升级时间 {0}"),
            GLobal.TimeFormat(equip.make_time, true, true));
        _time2.text = string.Format(Lang.Get("实际升级时间 {0}"),
            GLobal.TimeFormat(actualTime, true, true));
        
        CaptEquipState state = Singleton<CaptEquipInfo>.Instance.GetCaptEquipState(equip);
        // Only NotHave shows the produce button; every other state hides it and shows a note, and
        // an unknown state throws.
        switch (state)
        {
            case CaptEquipState.HaveHigher:
                _note.gameObject.SetActive(true);
                _note.text = Lang.Get("已拥有更高级该装备");
                _produce.gameObject.SetActive(false);
                break;
            case CaptEquipState.Have:
                _note.gameObject.SetActive(true);
                _note.text = Lang.Get("已拥有该装备");
                _produce.gameObject.SetActive(false);
                break;
            case CaptEquipState.Producing:
                _note.gameObject.SetActive(true);
                _note.text = Lang.Get("正在打造该装备");
                _produce.gameObject.SetActive(false);
                break;
            case CaptEquipState.ProduceHigher:
                _note.gameObject.SetActive(true);
                _note.text = Lang.Get("正在打造更高级该装备");
                _produce.gameObject.SetActive(false);
                break;
            case CaptEquipState.NotHave:
                _note.gameObject.SetActive(false);
                _produce.gameObject.SetActive(true);
                break;
            default:
                throw new Exception("have no this state =" + state);
        }
    }
    
    /// <summary>
    /// Starts from the group's lowest configured quality. If a piece of the group is owned below
    /// the maximum, the tabs begin at the next quality and that one is selected. A piece being made
    /// overrides this and becomes the selection. E.g. owning quality 2 with maximum 4 gives tabs 3
    /// and 4 with 3 clicked, while owning the maximum keeps tabs from the lowest quality.
    /// </summary>
    private void SetTabBtns()
    {
        _quaBtns.Clear();
        int maxQua = Singleton<CaptEquipInfo>.Instance.MaxQua();
        int _currIndex = Cfg.CaptEquip.CaptMinQua;
        int typeEid = Cfg.CaptEquip.GetEquipByEidQua(_chooseData.id, _currIndex);
        _chooseData = Cfg.CaptEquip.GetData(typeEid);
        int haveEid = Singleton<CaptEquipInfo>.Instance.GetHaveByEidGroup(_chooseData.id, false);
        int makingEid = Singleton<CaptEquipInfo>.Instance.GetMakingByEidGroup(_chooseData.id);
        if (haveEid != -1)
        {
            int haveQua = Cfg.CaptEquip.GetQua(haveEid);
            if (haveQua < maxQua)
            {
                int nextEid = Cfg.CaptEquip.GetEquipByEidQua(haveEid, haveQua + 1);
                _currIndex = haveQua + 1;
                _chooseData = Cfg.CaptEquip.GetData(nextEid);
            }
        }
        if (makingEid != -1)
        {
            _chooseData = Cfg.CaptEquip.GetData(makingEid);
            _currIndex = Cfg.CaptEquip.GetQua(_chooseData.id);
        }
        for (int i = _currIndex; i <= maxQua; i++)
        {
            _quaBtns.AddTab<QuaBtnItem>(i).RefreshSpId(i);
        }
        int finalCurrIndex = Cfg.CaptEquip.GetQua(_chooseData.id);
        _quaBtns.ClickBySpId(finalCurrIndex);
        
    }
}

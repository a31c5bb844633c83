/*
 * Shows a dialog for breaking down an unequipped ship equipment. Show fills in the icon, name,
 * quality colour, description, plating marker and stars. It also builds the reward line, taking
 * guaranteed items from the enhancement config when the equipment is enhanced and otherwise from
 * the equipment config, plus plating return items. The resolve button builds a confirmation text,
 * asks yes or no and runs the important-equipment check before ResolveEquip, which shows any
 * rewards and then closes. Random blueprint returns are listed only when VIP function 39 is
 * started.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System.Text;
using Object = UnityEngine.Object;

public class _D_ShipEquipResolve : Dialog
{
    private Text _textName;
    private Text _textDesc;
    private Image _itemIcon;
    private Image _quaImg;
    private Image _sect;
    private Image _gild;
    private ShipEquipStar _star;
    private Text _reward;
    private Button _resolveBtn;
    /// <summary>
    /// One reused buffer, cleared at the start of every GetRewardsString2 call; both the alert and
    /// the description read from it.
    /// </summary>
    private StringBuilder _rewardDesc;
    private Button _btnClose;
    /// <summary>
    /// Set by Show, which must run before the resolve button is used.
    /// </summary>
    private P_ShipEquip _equip;
    private Button _closeBtn;
    /// <summary>
    /// The list returned by GetResolveList at creation. Show appends to it and Close clears it.
    /// </summary>
    private List<P_ShipEquip> _equipList;

    protected override void InitRef()
    {
            _textName = transform.Find<Text>("Main/Text_name");
            _textDesc = transform.Find<Text>("Main/Text_desc");
            _itemIcon = transform.Find<Image>("Main/Icon/Img_icon");
            _quaImg = transform.Find<Image>("Main/Icon/Img_qua");
            _btnClose = transform.Find<Button>("Main/CloseBtn");
            _reward = transform.Find<Text>("Main/Text/Text_reward");
            _resolveBtn = transform.Find<Button>("Main/Button/Btn");
            _closeBtn = transform.Find<Button>("CloseButton");
            _sect = transform.Find<Image>("Main/Icon/Img_sect");
            _gild = transform.Find<Image>("Main/Icon/Img_gild");
            _star = transform.Find<GameObject>("Main/Icon/Star").AddBehaviour<ShipEquipStar>();
    }


    //比较特殊的 需要主动设置调用Close关闭窗口

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void OnCreate()
    {
        _rewardDesc = new StringBuilder(60);
        // Fetched once per dialog creation, not per Show.
        _equipList = Uinfo.Instance.ShipEquip.GetResolveList();

        _btnClose.onClick.AddListener(() =>
        {
            Close();
        });

        _resolveBtn.onClick.AddListener(() =>
        {
            // Equipment with a non-zero uship_id is refused by throwing.
            if (_equip.uship_id != 0)
            {
                throw new Exception($"_equip uship_id should =0");
            }

            string alert;

            //强化了 走强化消耗的分解
            if (Cfg.EquipEnhance.IsEquipEnhanced(_equip.hid))
            {
                var enhData = Cfg.EquipEnhance.GetData(_equip.hid);
                // For enhanced equipment the guaranteed items come from the enhancement data,
                // while random blueprints still come from the base equipment config.
                var items = GlobalUtils.ParseItem2(enhData.resolve_item);

                var equipCfg = Cfg.ShipEquip.GetData(_equip.id);

                alert = GetAlert(items, equipCfg.Resolve_blueprint);

            }
            else
            {
                var equipCfg = Cfg.ShipEquip.GetData(_equip.id);
                alert = GetAlert(equipCfg.Resolveitem, equipCfg.Resolve_blueprint);
            }
            _AlertYesNo alert2 = Alert.YesNo(alert, null);
            alert2.SetYesCallback(() =>

            {
                // The alert is closed before the important-equipment check may open its own
                // prompt.
                alert2.Close();

                //关键道具分解的弹窗逻辑
                Singleton<SaveLockInfo>.Instance.CheckEquipImportant(_equip.id, () =>
                {
                    Singleton<ShipEquipInfo>.Instance.ResolveEquip((reward) =>
                    {
                        // The reward popup and sound appear only when get_items is non-empty; the
                        // dialog closes either way.
                        if (!string.IsNullOrEmpty(reward.get_items))
                        {
                            AudioManager.Instace.PlaySound(AudioType.UI, 107);
                            DialogManager.Show<_D_ShowRewards>().OnShowEquipResolve(new P_UseItem
                            {
                                get_items = reward.get_items,
                                cost_items = reward.cost_items
                            });
                        }

                        Close();
                    });
                });
            });
        });

        _closeBtn.onClick.AddListener(Close);
    }

    /// <summary>
    /// The list is cleared after base.Close, so each opening builds its preview list from nothing.
    /// </summary>
    public override void Close()
    {
        base.Close();
        _equipList.Clear();
    }

    public void Show(P_ShipEquip equip)
    {
        _equip = equip;

        //设置equip列表 方便下一次预览
        _equipList.Add(_equip);

        //UI
        int qua = Cfg.Equip.GetEquipQua(equip.e_id, equip.model);
        _itemIcon.sprite = Cfg.Equip.GetEquipIcon(equip.id);
        _textName.text = Cfg.Equip.GetEquipName(equip.id, equip.hid);
        _textName.color = _ColorConfig.GetQuaColor(qua);
        _textDesc.text = Singleton<ShipEquipEnhanceInfo>.Instance.GetEquipDesc(equip, true);
        _quaImg.color = _ColorConfig.GetQuaColorHSV(qua);
        _sect.sprite = Cfg.EquipEnhance.GetEquipSectSpriteByHid(equip.hid);
        // The gilding marker is visible only for plated equipment (plating_id > 0).
        _gild.gameObject.SetActive(equip.plating_id > 0);
        _star.Refresh(equip.hid);
        //分解逻辑的获得物
        P_Item2[] items;
        P_Item2[] randItems;

        //如果装备改造了 走强化消耗的分解
        if (Cfg.EquipEnhance.IsEquipEnhanced(_equip.hid))
        {
            var enhData = Cfg.EquipEnhance.GetData(_equip.hid);
            items = GlobalUtils.ParseItem2(enhData.resolve_item);
            //随机返回概率
            var equipCfg = Cfg.ShipEquip.GetData(_equip.id);
            randItems = equipCfg.Resolve_blueprint;
        }
        else
        {
            var cfg = Cfg.ShipEquip.GetData(_equip.id);
            items = cfg.Resolveitem;
            randItems = cfg.Resolve_blueprint;
        }

        //如果装备镀膜了 则加入返还镀膜道具的逻辑
        if (_equip.plating_id > 0)
        {
            var matData = Cfg.Gilding.GetMatData(_equip.plating_id);
            List<P_Item2> mergedItems = new List<P_Item2>();
            mergedItems.AddRange(items);
            // Plating return items are parsed with ParseItem4 and appended after the guaranteed
            // items into a new array, so the config array is left unchanged.
            mergedItems.AddRange(GlobalUtils.ParseItem4(matData.break_return_item));
            items = mergedItems.ToArray();
        }

        _reward.text = GetResolveDesc(items, randItems);
    }

    /// <summary>
    /// Both branches use the same template. Only whether random items are listed depends on VIP
    /// function 39.
    /// </summary>
    string GetAlert(P_Item2[] mustGet, P_Item2[] randomGet)
    {
        string template;
        if (Singleton<VipShopInfo>.Instance.IsFuncStart(39))
        {
            template = Lang.Get("装备分解获得{0}, 装备将会消失，是否确认？");
            string rewardsText = GetRewardsString2(mustGet, randomGet);
            return string.Format(template, rewardsText);
        }
        else
        {
            template = Lang.Get("装备分解获得{0}, 装备将会消失，是否确认？");
            string rewardsText = GetRewardsString2(mustGet, null);
            return string.Format(template, rewardsText);

        }
    }

    /// <summary>
    /// Same split as GetAlert, using the shorter description template.
    /// </summary>
    string GetResolveDesc(P_Item2[] mustGet, P_Item2[] randomGet)
    {
        string template;
        if (Singleton<VipShopInfo>.Instance.IsFuncStart(39))
        {
            template = Lang.Get("分解可获得{0}");
            string rewardsText = GetRewardsString2(mustGet, randomGet);
            return string.Format(template, rewardsText);
        }
        else
        {
            template = Lang.Get("分解可获得{0}");
            string rewardsText = GetRewardsString2(mustGet, null);
            return string.Format(template, rewardsText);

        }
    }

    /// <summary>
    /// Throws when items is null. A guaranteed item shows a fixed amount when count equals rate or
    /// rate is negative (count 5, rate 5 gives x5), otherwise a range (count 5, rate 10 gives
    /// x(5-10)). Guaranteed entries are separated by commas.
    /// </summary>
    string GetRewardsString2(P_Item2[] items, P_Item2[] randItems)
    {
        // Clears the shared builder, so earlier text never leaks into this result.
        _rewardDesc.Length = 0;

        if (items == null)
        {
            throw new Exception("equip Resolveitem should not null");
        }

        for (int i = 0; i < items.Length; i++)
        {
            var name = Cfg.Item.GetItemName(items[i].id);
            var qua = Cfg.Item.GetItemQua(items[i].id);

            //总数都是反解
            string add;
            if (items[i].count == items[i].rate || items[i].rate < 0)
            {
                add = string.Format(Lang.Get("<color={0}> {1}x{2}</color>"), _ColorConfig.GetQuaColorText(qua), name,
                    GLobal.NumFormat(items[i].count));
            }
            else
            {
                add = string.Format(Lang.Get("<color={0}> {1}x({2}-{3})</color>"), _ColorConfig.GetQuaColorText(qua),
                    name, GLobal.NumFormat_2(items[i].count), GLobal.NumFormat_2(items[i].rate));
            }

            if (i != 0)
            {
                _rewardDesc.Append(",");
            }

            _rewardDesc.Append(add);
        }


        if (randItems != null)
        {
            for (int i = 0; i < randItems.Length; i++)
            {
                // Each random entry is prefixed with a comma, so an empty guaranteed list leaves a
                // leading comma.
                _rewardDesc.Append(",");

                var name = Cfg.Item.GetItemName(randItems[i].id);
                var qua = Cfg.Item.GetItemQua(randItems[i].id);


                // The percentage is rate divided by 100, so a rate of 2500 is shown as 25%.
                string add = string.Format(Lang.Get("<color={0}>{1}%</color>几率返还<color={0}>{2}x{3}</color>"),
                    _ColorConfig.GetQuaColorText(qua), randItems[i].rate / 100,
                    name, GLobal.NumFormat_2(randItems[i].count));
                _rewardDesc.Append(add);

            }
        }


        return _rewardDesc.ToString();
    }
}

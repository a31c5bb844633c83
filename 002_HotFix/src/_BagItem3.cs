/*
 * Shows one bag entry with its icon, quality colour, count, name, description, an optional time
 * limit and a button whose role depends on the item. Refresh fills the texts and then calls
 * SetButtonState. SetButtonState stores a mode in _state (1 use, 2 unlock a ship from blueprint
 * parts, 3 get more parts) and, for blueprints, the ship id and part counts. The click listeners
 * wired once in OnCreate read those fields later, so their behaviour follows the last Refresh.
 * RefreshTs can also be called on its own with a server timestamp to update the countdown label.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class _BagItem3 : ListItem
{
    private Image _itemIcon;

    private Image _backIcon;

    private Text _itemTip;//x5
    private Text _itemName;//攻击加成

    //道具描述
    private Text _itemDesc;//2030攻击加成5%

    //按钮
    private Button _btnUse;
    private Button _btnReform;
    private Text _textReform;

    private Button _detail;
    private Image _imgDetail;

    private Text _textUse;//解锁 使用
    private Image _imaUse;
    private Text _textPartsNum;


    private Text _limitTs;

    /// <summary>
    /// Use-button sprites: the one the button has in the prefab, and the one copied from the
    /// Img_use image; SetButtonState swaps between them.
    /// </summary>
    private Sprite _spriteObtain;
    private Sprite _spriteUnlock;

    private int _itemId;
    private int _itemCount;

    /// <summary>
    /// Button mode set by SetButtonState: 1 use, 2 unlock, 3 get parts; the use button's click
    /// listener switches on it.
    /// </summary>
    private int _state;


    /// <summary>
    /// Ship linked to a blueprint item; it stays 0 when the item has no entry in ItemRefShip.
    /// </summary>
    private int _shipid;//解锁战舰


    /// <summary>
    /// Parts needed to unlock _shipid, taken from the ship's itemno.
    /// </summary>
    private int _needNum;
    /// <summary>
    /// Parts needed for the owned ship's next star level.
    /// </summary>
    private int _needShipPartNum;
    private P_ShipInfo _shipInfo;



    public override void OnCreate()
    {
        _itemIcon = transform.Find<Image>("Icon/Img_Icon");
        _detail = transform.Find<Button>("Icon");
        _backIcon = transform.Find<Image>("Icon/Img_qua");
        _itemTip = transform.Find<Text>("Icon/Text_tip");
        _imgDetail = transform.Find<Image>("Icon/Img_detail");
        _itemName = transform.Find<Text>("Text_name");
        _itemDesc = transform.Find<Text>("Text_desc");
        _textUse = transform.Find<Text>("Btn_use/Text_use");
        _imaUse = transform.Find<Image>("Btn_use");
        _btnUse = transform.Find<Button>("Btn_use");
        _btnReform = transform.FindButton("Btn_reform");
        _textReform = _btnReform.transform.FindText("Text_reform");

        _textPartsNum = transform.Find<Text>("Btn_use/Text_partNum");

        // Captures the prefab's default sprite before any refresh changes it, so SetButtonState
        // can restore it.
        _spriteObtain = _imaUse.sprite;
        _spriteUnlock = transform.Find<Image>("Img_use").sprite;
        _limitTs = transform.Find<Text>("Btn_use/Text_limitTs");

        _btnUse.onClick.AddListener(() =>
        {
            AudioManager.Instace.PlaySound(AudioType.Sfx, 71);
            // _state is the value from the last Refresh and is not recomputed at click time.
            switch (_state)
            {
                case 1:
                    //特殊物品 
                    if (_itemId == 11007)
                    {
                        // Item 11007 can get one of two confirmation prompts before the use
                        // dialog; confirming closes the prompt and then opens the same dialog as
                        // the plain path.
                        var act = ActInfo_2087.Instance;
                        // SetButtonState already disables this button at step 2 when the castle is
                        // in the focus area. This warning therefore covers step 2 with the castle
                        // outside it as of the last refresh.
                        if (act != null && act.Step == 2)
                        {
                            var alert =
                                Alert.YesNo(Lang.Get("黑洞争夺战期间内，若基地迁移进焦点区，受到黑洞磁场影响，基地护盾将失效。是否还要开启免战护盾？"));
                            alert.SetYesCallback(delegate
                            {
                                alert.Close();
                                DialogManager.Show<_D_BagUseItem>().Show(_itemId);
                            });
                            return;
                        }

                        var act2117 = ActInfo_2117.Instance;
                        if (act2117 != null)
                        {
                            var myInfo = Singleton<PlayerInfo>.Instance.Info;
                            // Warns if the attack list contains either the player's castle or the
                            // moon planet for DeadStar.
                            if (act2117.IsInAttackList(myInfo.castle_id) ||
                                act2117.IsInAttackList(Singleton<MoonsInSpace>.Instance.GetMoonPlanetID(BaseType.DeadStar)))
                            {
                                var alert = Alert.YesNo(Lang.Get("当前战况紧急，指挥官若开启免战护盾，会被视为避战，不会获得抵御腐蚀卫队的奖励。\n是否要开启？"));
                                alert.SetYesCallback(delegate
                                {
                                    alert.Close();
                                    DialogManager.Show<_D_BagUseItem>().Show(_itemId);
                                });
                                return;
                            }
                        }
                    }

                    // These two items open the chip box dialog instead of the generic use dialog.
                    if (_itemId == 72000)
                    {
                        DialogManager.Show<_D_Top_UseChipBox>().OnShow(72000);
                        break;
                    }

                    if (_itemId == 410008)
                    {
                        DialogManager.Show<_D_Top_UseChipBox>().OnShow(410008);
                        break;
                    }

                    DialogManager.Show<_D_BagUseItem>().Show(_itemId);
                    break;
                case 2:
                    UnlockShip();
                    break;
                case 3:
                    QuickGet();
                    break;
            }
        });

        _btnReform.onClick.AddListener(() =>
        {
            // Opens the airship dialog for the owned ship; this button is only shown when that
            // ship is owned and can be upgraded.
            DialogManager.Show<_D_Airship>().OnShow(Singleton<ShipYardInfo>.Instance.FindShip(_shipid), 2);
        });

        _detail.onClick.AddListener(() =>
        {
            // Tips are shown only for usage 2 items, the same ones that show the detail image in
            // Refresh.
            if (Cfg.Item.GetItemData(_itemId).usage != 2)
                return;
            ItemHelper.ShowTip(_itemId, _itemCount, transform, -1, true);
        });

    }

    public void Refresh(int itemId, int num)
    {
        _itemId = itemId;
        _itemCount = num;
        _itemIcon.sprite = Cfg.Item.GetItemIcon(_itemId);
        var data = Cfg.Item.GetItemData(_itemId);
        int qua = data.qua;
        _backIcon.color = _ColorConfig.GetQuaColorHSV(qua);
        // A negative count throws here, after the icon and quality colour above have already been
        // updated.
        if (_itemCount < 0)
        {
            throw new Exception(@"item count shouldn't <0 itemid =" + _itemId);
        }

        _itemTip.text = "x" + GLobal.NumFormat(_itemCount);

        _itemName.text = string.Format("<Color={0}>{1}</Color>", _ColorConfig.GetQuaColorText(qua), data.name);


        _itemDesc.text = Cfg.Item.GetItemDesc(itemId);
        // Must run after _itemId and _itemCount are set, because the button mode and part counts
        // are read from them.
        SetButtonState();

        bool showImgDetail = Cfg.Item.GetItemData(_itemId).usage == 2;
        _imgDetail.gameObject.SetActive(showImgDetail);

        // Starts the countdown text from the current server time; RefreshTs can be called again
        // later to keep it current.
        RefreshTs(TimeManager.ServerTimestamp);

    }

    private void SetButtonState()
    {
        // Resets to the no-button layout first so nothing from an earlier Refresh stays visible.
        // The description gets the full 360 width only when no button is shown.
        _btnUse.gameObject.SetActive(false);
        _btnReform.gameObject.SetActive(false);
        _textPartsNum.gameObject.SetActive(false);
        _imaUse.sprite = _spriteObtain;
        _itemDesc.rectTransform.sizeDelta = new Vector2(360, 84);

        //可以使用
        if (Cfg.Item.CanUse(_itemId))
        {
            // Narrows the description to leave room for the button.
            _itemDesc.rectTransform.sizeDelta = new Vector2(310, 84);
            _btnUse.gameObject.SetActive(true);
            _btnUse.interactable = true;
            _textUse.text = Lang.Get("使用");
            _imaUse.sprite = _spriteUnlock;
            _textUse.color = Color.white;
            _state = 1;

            // Item 11007 stays visible but can't be pressed while activity 2087 is at step 2 and
            // the castle is in the focus area.
            if (_itemId == 11007 && WorldUtils.CheckInFocusArea(Singleton<PlayerInfo>.Instance.Info.castle_id))
            {
                //是否在靠进焦点区
                var act = ActInfo_2087.Instance;
                if (act != null && act.Step == 2)
                {
                    _btnUse.interactable = false;
                }
            }
            return;
        }

        // Items that are neither usable nor blueprints keep the reset layout with no button.
        if (Cfg.Item.GetQuickGuideType(_itemId) == QuickGuideType.Blueprint)
        {
            // TryGetValue leaves _shipid at 0 when the item maps to no ship, and the method then
            // ends with no button shown.
            Cfg.Ship.ItemRefShip.TryGetValue(_itemId, out _shipid);
            if (_shipid == 0)
            {
                return;
            }

            _needNum = Cfg.Ship.GetPlayerShipData(_shipid).itemno;

            // For a ship not yet owned, shows held parts against needed parts; for example, 30
            // held and 50 needed shows a green 30 followed by /50.
            if (!Uinfo.Instance.ShipYard.HasShip(_shipid))
            {
                _textPartsNum.gameObject.SetActive(true);
                _textPartsNum.text = string.Format("<Color=#00ff00ff>{0}</Color>/{1}", _itemCount, _needNum);
            }

            if (Uinfo.Instance.ShipYard.HasShip(_shipid))
            {
                // An owned ship gets the reform button only if it can be upgraded. Its label shows
                // parts held against the next star level's requirement, and no use button is
                // shown.
                if (Singleton<ShipYardInfo>.Instance.CanUpgradeShipModel(_shipid))
                {
                    _btnReform.gameObject.SetActive(true);
                    _shipInfo = Singleton<ShipYardInfo>.Instance.FindShip(_shipid);
                    _needShipPartNum = Cfg.Ship.GetNextLvPickNum(_shipid, _shipInfo.star_lv);
                    _textReform.text = string.Format("<Color=#00ff00ff>{0}</Color>/{1}",_itemCount,
                        _needShipPartNum);
                    _itemDesc.rectTransform.sizeDelta = new Vector2(310, 84);
                }
            }
            else
            {
                // With enough parts, unlock is active (state 2). Otherwise, for example 30 held
                // with 50 needed, the button is shown grey and not interactable, with state 3.
                if (_itemCount >= _needNum)
                {
                    _itemDesc.rectTransform.sizeDelta = new Vector2(310, 84);
                    _btnUse.gameObject.SetActive(true);
                    _btnUse.interactable = true;
                    _textUse.text = Lang.Get("解锁");
                    _textUse.color = Color.white;
                    _imaUse.sprite = _spriteUnlock;
                    _state = 2;
                }
                else
                {
                    _itemDesc.rectTransform.sizeDelta = new Vector2(310, 84);

                    _btnUse.gameObject.SetActive(true);
                    _btnUse.interactable = false;
                    _textUse.text = Lang.Get("解锁");
                    _textUse.color = Color.gray;
                    _state = 3;

                }
            }

        }
    }


    /// <summary>
    ///  显示限时时间
    /// </summary>
    public void RefreshTs(long nowTs)
    {
        // A limit of 0 means the item has no time limit, and the label is cleared.
        var Ts = Singleton<BagInfo>.Instance.GetLimitTs(_itemId);

        if (Ts == 0)
        {
            _limitTs.text = string.Empty;
            return;

        }

        // Remaining time is clamped at 0 so an expired limit shows zero instead of a negative
        // value; a limit 100 units before nowTs gives 0.
        float time = Mathf.Max(0, Ts - nowTs);
        _limitTs.text = GLobal.TimeFormat(time, true, true);

    }

    private void QuickGet()
    {
        // For an owned ship, the amount requested is the next star level's part count; otherwise
        // it is the unlock count from SetButtonState.
        if (Uinfo.Instance.ShipYard.HasShip(_shipid))
        {
            var shipInfo = Uinfo.Instance.ShipYard.FindShip(_shipid);
            var drawId = _itemId;
            DialogManager.Show<_D_QuickGetProp>().OnShowDrawing(drawId,
                Cfg.Ship.GetNextLvPickNum(shipInfo.ship_id, shipInfo.star_lv));
        }
        else
        {
            DialogManager.Show<_D_QuickGetProp>().OnShowDrawing(_itemId, _needNum);
        }
    }

    private void UnlockShip()
    {
        // Asks for confirmation first. Only the yes callback closes the alert and sends the unlock
        // with the ship, this item and the part count.
        var dialog = Alert.YesNo(string.Format(Lang.Get("确定使用{0}个零件解锁战舰{1}吗?"), _needNum, Cfg.Ship.GetShipName(_shipid)));

        dialog.SetYesCallback(delegate
        {
            dialog.Close();
            Singleton<BagInfo>.Instance.UnlockShip(_shipid, _itemId, _needNum);
        });
    }


}

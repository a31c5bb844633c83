/*
 * Popup for promoting the player's military rank: InitUI reads the current and next rank config,
 * builds parallel lists of required ids and amounts, and fills up to six requirement rows.
 * UpdateHaveUIByIndex compares holdings with each amount and sets the shared _getCondition flag,
 * which OnClickPromotBtn reads to either send the promotion or open a dialog for the first
 * shortfall. Holdings events only recheck counts, while a rank change rebuilds the whole view.
 * InitRef must have run before OnCreate, since the listeners attach to buttons it finds.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.Events;
using UnityEngine.UI;

public class _Dialog_MilitaryRank : Dialog
{
    Image _icon;
    Text _nextHornorText;
    Text _privilegeText;
    Text _curHornorText;

    GameObject[] _itemGo;
    Image[] _demandIcons;
    Image[] _iconBacks;
    Text[] _typeText;
    Text[] _demandCount;
    Text[] _hasCount;
    /// <summary>
    /// Required ids in row order; when a next rank exists, index 0 is id 18, whose held amount is
    /// read from the player's uface.
    /// </summary>
    List<int> _itemIds = new List<int>();
    Button[] _addBtn;
    Button _promotBtn;
    Button _closeBtn;
    Color _enoughColor;
    Color _notEnoughColor;
    /// <summary>
    /// True only when every row checked in the last pass had enough; reset to true at the start of
    /// each pass and cleared by any shortfall.
    /// </summary>
    bool _getCondition = true;
     
    cfg_lv_office _office;
    P_Item[] _items;
    /// <summary>
    /// Required amounts parallel to _itemIds; slot 0 is the need_face amount and slot i+1 is the
    /// count of parsed item i.
    /// </summary>
    long[] _itemSums;

    public override DialogDestroyPattern DestroyPattern
    {
        get
        {
            return DialogDestroyPattern.Delay;
        }
    }

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void OnCreate()
    {
        InitData();
        InitListener();
    }

    public void OnShow()
    {
        InitData();
        InitUI();
    }

    void InitData()
    {
        _office = Cfg.Office.GetOfficeData(Uinfo.Instance.Player.Info.uoffice_lv);
    }

    // 按钮监听
    private void InitListener()
    {
        _promotBtn.onClick.AddListener(OnClickPromotBtn);
        _closeBtn.onClick.AddListener(Close);
        // Holdings changes only re-evaluate the counts and the promote flag, using the rows
        // already built.
        AddBufferedEvent(EventCenter.Instance.UpdatePlayerItem, UpdateHaveUI);
        AddEvent(EventCenter.Instance.UpdatePlayerHonor, UpdateHaveUI); 
        AddEvent(EventCenter.Instance.UpdateResInfo, UpdateHaveUI);
        // A rank change rebuilds all rows because the next rank's requirements differ.
        AddEvent(EventCenter.Instance.UpdatePlayerOffice, InitUI);
        AddEvent(EventCenter.Instance.CloseAllLeagueDialog, () =>
        {
            // Ignored while hidden; when shown, the dialog closes once the player is no longer in
            // a league.
            if (!IsShowing)
            {
                return;
            }
            if (!Singleton<LeagueInfo>.Instance.IsInLeague())
            {
                Close();
            }
        });
    }

    // 刷新界面
    private void InitUI()
    {
        // Cleared first so ids from a previous rank don't remain ahead of the new requirements.
        _itemIds.Clear();
        _office = Cfg.Office.GetOfficeData(Uinfo.Instance.Player.Info.uoffice_lv);
        _curHornorText.text = string.Format(Lang.Get("当前军衔：{0}"), _office.office_name);
 
        // Beyond the configured max level only the current-rank label is updated; icon and rows
        // are left as they were.
        if(_office.office_lv > Cfg.Office.GetMaxLv())
        {
            return;
        }
        
        _icon.sprite = Cfg.Office.GetOfficeIcon(_office.office_lv);

        cfg_lv_office nOffice = Cfg.Office.GetNextOfficeData(_office.office_lv);
        if(nOffice != null)
        {
            _nextHornorText.text = string.Format(Lang.Get("下一级：{0}"), nOffice.office_name);
            _privilegeText.text = string.Format(Lang.Get("军衔加成：{0}"), string.Format(nOffice.office_desc, nOffice.att_mod));
            _items = GlobalUtils.ParseItem(nOffice.need_item);
            // One extra slot because index 0 holds the honor requirement. Example: two parsed
            // items give _itemIds [18, a, b] and _itemSums [need_face, countA, countB], so rows 0
            // to 2 show and rows 3 to 5 hide.
            _itemSums = new long[_items.Length + 1];

            _itemIds.Add(18);
            _itemSums[0] = nOffice.need_face;
             
            for (int i = 0; i < _items.Length; i++)
            {
                _itemIds.Add(_items[i].id);
                _itemSums[i + 1] = _items[i].count;
            }

            // Reset before the row loop so each UpdateHaveUIByIndex call can only clear it.
            _getCondition = true;
            for (int i = 0; i < 6; i++)
            {
                if (i < _itemIds.Count)
                {
                    _typeText[i].text = Cfg.Item.GetItemName(_itemIds[i]);
                    _demandIcons[i].sprite = Cfg.Item.GetItemIcon(_itemIds[i]);
                    _iconBacks[i].color = _ColorConfig.GetQuaColorHSV(Cfg.Item.GetItemQua(_itemIds[i]));
                    _demandCount[i].text = GLobal.NumFormat(_itemSums[i]);
                    UpdateHaveUIByIndex(i);
                    _itemGo[i].SetActive(true);
                }
                else
                {
                    _itemGo[i].SetActive(false);
                }
            }
        }
        else
        {
            // With no next rank the bonus text comes from the current rank, the next-rank label is
            // blanked and all six rows are hidden; _itemIds stays empty.
            cfg_lv_office data = Cfg.Office.GetOfficeData(_office.office_lv);
            _nextHornorText.text = string.Format(Lang.Get("下一级：{0}"), "");
            _privilegeText.text = string.Format(Lang.Get("军衔加成：{0}"), string.Format(data.office_desc, data.att_mod)); 
            _items = new P_Item[]{};

            for (int i = 0; i < 6; i++)
            {
                _itemGo[i].SetActive(false);
            } 
        }
    } 
     
    // 刷新的物品数量的显示
    private void UpdateHaveUI()
    {
        // Recomputes the flag from scratch; with _itemIds empty the loop does nothing and the flag
        // stays true.
        _getCondition = true;
        for (int i = 0; i < 6; i++)
        {
            if (i < _itemIds.Count)
            {
                UpdateHaveUIByIndex(i);
            }
        }
    }

    /// <summary>
    /// Fills one row's held amount and sets its color and add button by comparing it with _itemSums
    /// at the same index. Example: need 500, hold 300 gives the red count, clears _getCondition
    /// and, for an eligible id, shows the add button.
    /// </summary>
    private void UpdateHaveUIByIndex(int index)
    {
        int id = _itemIds[index];
        long v = _itemSums[index];
        long num;

        // Id 18 reads the player's uface, resource ids read the total from GetResNumWithWell, and
        // any other id reads the bag count.
        if (id == 18)
        {
            num = Uinfo.Instance.Player.Info.uface;
        }
        else if (DataItem.IsRes(id))
        {
            num = Uinfo.Instance.Res.GetResNumWithWell((ResType)id);
        }
        else
        {
            num = Uinfo.Instance.Bag.GetItemCount(id);
        }
        _hasCount[index].text = GLobal.NumFormat(num);

        if (num >= v)
        {
            _hasCount[index].color = _enoughColor;
            _addBtn[index].gameObject.SetActive(false);
        }
        else
        {
            _getCondition = false;
            _hasCount[index].color = _notEnoughColor;

            // Only id 18, resource ids and ids strictly between 1000 and 2000 get an add button;
            // OnClickAddBtn routes exactly these three cases.
            if (id == 18 || DataItem.IsRes(id) || (id > 1000 && id < 2000))
            {
                _addBtn[index].gameObject.SetActive(true);
                
                _addBtn[index].onClick.SetListener(() =>
                {
                    Game.Instance.AudioManager.PlaySound(AudioType.Click, 9);
                    OnClickAddBtn(id);
                });
            }
            else
            {
                _addBtn[index].gameObject.SetActive(false);
            }
        }
    }

    private void OnClickPromotBtn()
    {
        // The flag reflects the last display pass, not a fresh check; a pass runs on show and on
        // each holdings event.
        if (_getCondition)
        {
            // Sends the current level; the callback labels the message with the current-rank text
            // as it reads at that moment.
            Uinfo.Instance.Office.OfficeLvUp(_office.office_lv, () =>
            {
                MessageManager.Show(Lang.Get("恭喜指挥官提升到{0}"), _curHornorText.text);
                Game.Instance.AudioManager.PlaySound(AudioType.Reward_Item_Normal, 43);
            });
        }
        else
        {
            // Walks rows in order and acts on the first shortfall only; the break stops after one
            // dialog even if more rows are short.
            for (int i = 0; i < _itemIds.Count; i++)
            {
                // The shortfall here is measured the same way as the display, which counts honor
                // and resources separately.
                long have = _itemIds[i] == 18 ? Uinfo.Instance.Player.Info.uface
                    : DataItem.IsRes(_itemIds[i]) ? Uinfo.Instance.Res.GetResNumWithWell((ResType)_itemIds[i])
                    : Uinfo.Instance.Bag.GetItemCount(_itemIds[i]);
                if (have < _itemSums[i])
                {
                    // Resources open a jump confirm with the required total, id 18 opens the
                    // exploit jump, and any other id opens the quick-get dialog.
                    if (DataItem.IsRes(_itemIds[i]))
                    {
                        DialogManager.Show<_D_JumpConfirm>().DoRes((ResType)_itemIds[i], _itemSums[i]);
                    }
                    else if (_itemIds[i] == 18)
                    {
                        DialogManager.Show<_D_JumpConfirm>().OnShow(JumpType.Exploit);
                    }
                    else
                    {
                        DialogManager.Show<_D_QuickGetProp>().OnShowDrawing(_itemIds[i], (int)_itemSums[i]);
                    }
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Looks up the required amount for the clicked id; if the id appears more than once the last
    /// match wins, and an unknown id leaves v at 0.
    /// </summary>
    private void OnClickAddBtn(int itemId)
    {
        Game.Instance.AudioManager.PlaySound(AudioType.Click, 9);
        long v = 0;
        int count = _itemIds.Count;
        for (int i = 0; i < count; i++)
        {
            if (_itemIds[i] == itemId)
            {
                 v = _itemSums[i];
            }
        }

        if (DataItem.IsRes(itemId))
        {
            DialogManager.Show<_D_JumpConfirm>().DoRes((ResType)itemId, v);
        }
        else if (itemId > 1000 && itemId < 2000)
        {
            DialogManager.Show<_D_QuickGetProp>().OnShowDrawing(itemId, (int)v); 
        }
        else
        {
            DialogManager.Show<_D_JumpConfirm>().OnShow(JumpType.Exploit);
        }
    } 

    /// <summary>
    /// Resolves every child reference by fixed path; the six entries of each array line up by index
    /// with the requirement rows.
    /// </summary>
    protected override void InitRef()
    {
        _icon = transform.Find<Image>("ScaleRoot/TopCotent/icon/Icon");
        _nextHornorText = transform.Find<Text>("ScaleRoot/TopCotent/NextText");
        _privilegeText = transform.Find<Text>("ScaleRoot/TopCotent/PriviText");
        _curHornorText = transform.Find<Text>("ScaleRoot/TopCotent/CurText");

        _itemGo = new GameObject[]
        {
        transform.Find("ScaleRoot/MiddleContent/Item_01").gameObject, transform.Find("ScaleRoot/MiddleContent/Item_02").gameObject, transform.Find("ScaleRoot/MiddleContent/Item_03").gameObject,
        transform.Find("ScaleRoot/MiddleContent/Item_04").gameObject, transform.Find("ScaleRoot/MiddleContent/Item_05").gameObject, transform.Find("ScaleRoot/MiddleContent/Item_06").gameObject
        };

        _demandIcons = new Image[]
        {
            transform.Find<Image>("ScaleRoot/MiddleContent/Item_01/Icon/Icon_01"),
            transform.Find<Image>("ScaleRoot/MiddleContent/Item_02/Icon/Icon_01"),
            transform.Find<Image>("ScaleRoot/MiddleContent/Item_03/Icon/Icon_01"),
            transform.Find<Image>("ScaleRoot/MiddleContent/Item_04/Icon/Icon_01"),
            transform.Find<Image>("ScaleRoot/MiddleContent/Item_05/Icon/Icon_01"),
            transform.Find<Image>("ScaleRoot/MiddleContent/Item_06/Icon/Icon_01")
        };

        _iconBacks = new Image[]
        {
            transform.Find<Image>("ScaleRoot/MiddleContent/Item_01/Icon/Images"),
            transform.Find<Image>("ScaleRoot/MiddleContent/Item_02/Icon/Images"),
            transform.Find<Image>("ScaleRoot/MiddleContent/Item_03/Icon/Images"),
            transform.Find<Image>("ScaleRoot/MiddleContent/Item_04/Icon/Images"),
            transform.Find<Image>("ScaleRoot/MiddleContent/Item_05/Icon/Images"),
            transform.Find<Image>("ScaleRoot/MiddleContent/Item_06/Icon/Images")
        };

        _typeText = new Text[]
        {
            transform.Find<Text>("ScaleRoot/MiddleContent/Item_01/NameText_01"),
            transform.Find<Text>("ScaleRoot/MiddleContent/Item_02/NameText_02"),
            transform.Find<Text>("ScaleRoot/MiddleContent/Item_03/NameText_03"),
            transform.Find<Text>("ScaleRoot/MiddleContent/Item_04/NameText_04"),
            transform.Find<Text>("ScaleRoot/MiddleContent/Item_05/NameText_05"),
            transform.Find<Text>("ScaleRoot/MiddleContent/Item_06/NameText_06")
        };

        _demandCount = new Text[]
        {
            transform.Find<Text>("ScaleRoot/MiddleContent/Item_01/DemandText_01"),
            transform.Find<Text>("ScaleRoot/MiddleContent/Item_02/DemandText_02"),
            transform.Find<Text>("ScaleRoot/MiddleContent/Item_03/DemandText_03"),
            transform.Find<Text>("ScaleRoot/MiddleContent/Item_04/DemandText_04"),
            transform.Find<Text>("ScaleRoot/MiddleContent/Item_05/DemandText_05"),
            transform.Find<Text>("ScaleRoot/MiddleContent/Item_06/DemandText_06")
        };

        _hasCount = new Text[]
        {
            transform.Find<Text>("ScaleRoot/MiddleContent/Item_01/HaveText_01"),
            transform.Find<Text>("ScaleRoot/MiddleContent/Item_02/HaveText_02"),
            transform.Find<Text>("ScaleRoot/MiddleContent/Item_03/HaveText_03"),
            transform.Find<Text>("ScaleRoot/MiddleContent/Item_04/HaveText_04"),
            transform.Find<Text>("ScaleRoot/MiddleContent/Item_05/HaveText_05"),
            transform.Find<Text>("ScaleRoot/MiddleContent/Item_06/HaveText_06")
        };

        _addBtn = new Button[]
        {
            transform.Find<Button>("ScaleRoot/MiddleContent/Item_01/Button_01"),
            transform.Find<Button>("ScaleRoot/MiddleContent/Item_02/Button_02"),
            transform.Find<Button>("ScaleRoot/MiddleContent/Item_03/Button_03"),
            transform.Find<Button>("ScaleRoot/MiddleContent/Item_04/Button_04"),
            transform.Find<Button>("ScaleRoot/MiddleContent/Item_05/Button_05"),
            transform.Find<Button>("ScaleRoot/MiddleContent/Item_06/Button_06")
        };
        _promotBtn = transform.Find<Button>("ScaleRoot/Button");
        // Unity colors take 0 to 1 channels, so 0 to 255 values are divided by 255: green is (0,
        // 1, 0.2) and red about (0.85, 0, 0).
        _enoughColor = new Color(0, 255.0f / 255, 51.0f / 255);
        _notEnoughColor = new Color(218.0f / 255, 0, 0);
        _closeBtn = transform.Find<Button>("CloseButton");
    }
}

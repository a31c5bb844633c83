/*
 * Upgrade dialog for one owned remain. It lists one selectable entry per unit of the remain's part
 * and per unit of each remain-exp item in the bag, then auto-selects entries until the next level
 * is reached. The shared _chooseList set holds the selection: each RemainReformItem adds or
 * removes itself and calls back RefreshTopAndBtn, which recomputes the gained levels,
 * descriptions, exp bar and button. The button sends the selection to DoRemainTacticLvUp as a cost
 * dictionary. When the list is empty, the button instead closes the dialog and routes to the shop
 * or the draw dialog. A RemainsUpdate event rebuilds everything while the dialog is showing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class _D_RemainsReform : Dialog
{
    private Image                    _icon;
    private Image                    _qua;
    private Text                     _name;
    private Text                     _desc1;
    private Text                     _desc2;
    private Text                     _cd1;
    private Text                     _cd2;
    private RectTransform            _topRect;
    private RectTransform            _middleRect;
    private Slider                   _slider;
    private RectTransform            _yellow;
    private RectTransform            _green;
    private Text                     _sliderText;
    private ScrollRect               _scroll;
    private ListView                 _list;
    private GameObject               _none;
    private Text                     _tip;
    private Button                   _btnLvUp;
    private Text                     _btnTip;
    private Text                     _btnText;
    /// <summary>
    /// Holds the selected entries and is shared by reference with every RemainReformItem. Refresh
    /// clears it because it recreates all the entries.
    /// </summary>
    private readonly HashSet<RemainReformItem> _chooseList = new HashSet<RemainReformItem>();

    private P_Remain _remain;

    protected override void InitRef()
    {
        _icon       = transform.Find<Image>("Main/Item/Icon/Img_icon");
        _qua        = transform.Find<Image>("Main/Item/Icon/Img_qua");
        _name       = transform.Find<Text>("Main/Item/Text_name");
        _desc1      = transform.Find<Text>("Main/Item/Bg/Text_desc1");
        _desc2      = transform.Find<Text>("Main/Item/Bg/Text_desc2");
        _cd1        = transform.Find<Text>("Main/Item/Bg/Text_cd1");
        _cd2        = transform.Find<Text>("Main/Item/Bg/Text_cd2");
        _topRect    = transform.Find<RectTransform>("Main/Item");
        _slider     = transform.Find<Slider>("Main/Item/Slider");
        _yellow     = transform.Find<RectTransform>("Main/Item/Slider/Fill Area/Yellow");
        _green      = transform.Find<RectTransform>("Main/Item/Slider/Fill Area/Green");
        _sliderText = transform.Find<Text>("Main/Item/Slider/SliderText");
        _scroll     = transform.Find<ScrollRect>("Main/Scroll View");
        _middleRect = transform.Find<RectTransform>("Main/Scroll View");
        _none       = transform.Find("Main/Obj_none").gameObject;
        _tip        = transform.Find<Text>("Main/Obj_none/Text_tip");
        _btnLvUp    = transform.Find<Button>("Main/Btn/Btn_lvUp");
        _btnText    = transform.Find<Text>("Main/Btn/Btn_lvUp/Text");
        _btnTip     = transform.Find<Text>("Main/Btn_tip");
        // This is registered once and acts only while the dialog is showing, so remain changes
        // rebuild the list and the selection.
        EventCenter.Instance.RemainsUpdate.AddListener(() =>
        {
            if (IsShowing)
            {
                Refresh();
            }
        });
    }

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void OnCreate()
    {
        _list = ListView.Create<RemainReformItem>(_scroll.transform);
        _btnLvUp.onClick.AddListener(() =>
        {
            // An empty list means there is nothing to consume, so the button closes this dialog
            // and opens wherever GetRemainByShopOrDraw points: -1 only shows a message, 1 opens
            // the shop and 2 opens the draw dialog.
            if (_list._listItems.Count == 0)
            {
                Close();
                //跳转到商店抽卡
                var type = Singleton<RemainShopInfo>.Instance.GetRemainByShopOrDraw(_remain.mtid);
                if (type == -1)
                {
                    MessageManager.Show(Lang.Get("该遗迹暂无获取方式"));
                    return;
                }

                if (type == 1)
                {
                    var dialog = DialogManager.GetInstanceOfDialog<_D_RemainsShop>();
                    // If that dialog is already showing, it is re-initialised with OnShow instead
                    // of being shown again.
                    if (dialog == null || !dialog.IsShowing)
                    {
                        DialogManager.Show<_D_RemainsShop>().OnShow();
                    }
                    else
                    {
                        dialog.OnShow();
                    }
                }
                else if (type == 2)
                {
                    var info = Singleton<RemainShopInfo>.Instance.GetDrawInfo();
                    var cfg  = Cfg.Remains.GetDisplayDataById(info.display_id);
                    // While the draw pool is not open (open == 0), the player only gets a message
                    // naming that pool's display entry.
                    if (info.open == 0)
                    {
                        MessageManager.Show(Lang.Get("获取该遗迹需先开启{0}"), cfg.name);
                        return;
                    }
                    var dialog = DialogManager.GetInstanceOfDialog<_D_RemainsDraw>();
                    if (dialog == null || !dialog.IsShowing)
                    {
                        DialogManager.Show<_D_RemainsDraw>().OnShow();
                    }
                    else
                    {
                        dialog.OnShow();
                    }
                }
            }
            else
            {
                if (_chooseList.Count == 0)
                {
                    MessageManager.Show(Lang.Get("请先选中您要消耗的遗迹"));
                    return;
                }

                // GetCost turns the selected entries into counts per key for the upgrade request.
                Singleton<RemainsInfo>.Instance.DoRemainTacticLvUp(_remain, GetCost());
            }
        });
    }

    /// <summary>
    /// 打开
    /// </summary>
    public void OnShow(P_Remain remain)
    {
        _remain           = remain;
        // Each newly opened remain starts with the list scrolled to the top.
        _scroll.verticalNormalizedPosition = 1;
        Refresh();
    }

    /// <summary>
    /// 刷新
    /// </summary>
    private void Refresh()
    {
        // Selection and entries are cleared together, so the set never holds entries from an
        // earlier build.
        _chooseList.Clear();
        _list.Clear();
        var part = Singleton<RemainsInfo>.Instance.GetRemainPart(_remain.mtid);
        if (part != null)
        {
            // Each unit of the remain's part becomes its own entry built as P_Item(600,
            // part.mtid). Its count field carries the part's mtid, and GetCost reads it back as
            // the cost key.
            for (int i = 0; i < part.num; i++)
            {
                _list.AddItem<RemainReformItem>().Refresh(new P_Item(600, part.mtid), _chooseList, ReachMaxExpLimit,
                    RefreshTopAndBtn);
            }
        }

        var materials = Cfg.Item.RemainExpList;
        for (int i = 0; i < materials.Count; i++)
        {
            var id = materials[i];
            var co = (int)Singleton<BagInfo>.Instance.GetItemCount(id);
            // Each bag unit of every exp material gets its own entry with a count of 1, so 3 units
            // of an item show as 3 icons.
            for (int j = 0; j < co; j++)
            {
                _list.AddItem<RemainReformItem>().Refresh(new P_Item(id, 1), _chooseList, ReachMaxExpLimit,
                    RefreshTopAndBtn);
            }
        }

        // Auto-selection runs after the list is filled and before RefreshTopAndBtn, so the first
        // display already includes it.
        ChoosePartsToLvUp();
        
        RefreshTopAndBtn();
        if (_list._listItems.Count == 0)
        {
            _none.SetActive(true);
            _tip.text = string.Format(Lang.Get("暂无升级所需{0}"), Cfg.Item.GetItemName(600));
        }
        else
        {
            _none.SetActive(false);
        }
    }

    /// <summary>
    /// Selects entries in list order (part entries first, then materials in RemainExpList order)
    /// until the selected exp reaches what the next level needs. The check comes before each pick,
    /// so the last pick may overshoot: needing 100 with entries worth 60 picks two (0, then 60,
    /// ending at 120). At level 10 nothing is picked.
    /// </summary>
    void ChoosePartsToLvUp()
    {
        if (_remain.lv == 10)
        {
            return;
        }
        var needToAdd = Singleton<RemainsInfo>.Instance.NeedExpToLv(_remain, _remain.lv + 1);
        var added     = 0;
        
        for (var i = 0; i < _list._listItems.Count; i++)
        {
            var item = (RemainReformItem)_list._listItems[i];
            var addExp = Cfg.Remains.GetChooseItemAddExp(item.GetItem(), _remain.mtid);

            if (added >= needToAdd)
            {
                break;
            }
            item.ChoosePart();
            added += addExp;
        }
    }

    private int GetPriority(P_RemainPart part)
    {
        if (part.mtid == _remain.mtid)
        {
            return 1;
        }

        return 2;
    }

    private void RefreshTopAndBtn()
    {
        // The ItemForShow built from 600, the remain's mtid and its level supplies the name,
        // quality and icon shown at the top.
        var fake = ItemForShow.Create(600, _remain.mtid, _remain.lv);
        var addExp = GetAllAddExp();
        // The capped selected exp is turned into levels gained; 0 means the selection doesn't
        // reach the next level.
        var addLv = Singleton<RemainsInfo>.Instance.GetAddLv(_remain, addExp);
        if (addLv != 0)
        {
            // E.g. level 3 with addLv 2 reads "Lv.3 > Lv.5".
            _name.text = string.Format(Lang.Get("{0} Lv.{1} > Lv.{2}"), fake.GetName(), _remain.lv, _remain.lv + addLv);
        }
        else
        {
            _name.text = string.Format(Lang.Get("{0} Lv.{1}"), fake.GetName(), _remain.lv);
        }

        _name.color = _ColorConfig.GetQuaColor(fake.GetQua());
        _icon.sprite = fake.GetIcon();
        _qua.color = _ColorConfig.GetQuaColorHSV(fake.GetQua());
        _desc1.text = string.Format(Lang.Get("当前效果:\n{0}"), Cfg.Remains.GetPreviewLvDesc(_remain.mtid, _remain.lv, 0));
        var tactic1 = Cfg.Remains.GetData(_remain.mtid, _remain.lv);
        if (tactic1.cd == 0)
        {
            _cd1.text = string.Empty;
        }
        else
        {
            _cd1.text = string.Format(Lang.Get("冷却时间:{0}"), GLobal.TimeFormat3(tactic1.cd));
        }

        if (addLv == 0)
        {
            _desc2.text = string.Empty;
            _cd2.text = string.Empty;
        }
        else
        {
            // The preview text comes from the current level with an offset of addLv, and its
            // cooldown comes from the data for the target level.
            _desc2.text = string.Format(Lang.Get("{0}级效果:\n{1}"), _remain.lv + addLv,
                Cfg.Remains.GetPreviewLvDesc(_remain.mtid, _remain.lv, addLv));
            var tactic2 = Cfg.Remains.GetData(_remain.mtid, _remain.lv + addLv);
            if (tactic2.cd == 0)
            {
                _cd2.text = string.Empty;
            }
            else
            {
                _cd2.text = string.Format(Lang.Get("冷却时间:{0}"), GLobal.TimeFormat3(tactic2.cd));
            }
        }

        var d1       = _desc1.preferredHeight;
        var d2       = _desc2.preferredHeight;
        // The top block is both descriptions' preferred heights plus 177, and the scroll view gets
        // the rest of 761. E.g. heights 80 and 60 give a 317-high top and a 444-high list.
        var topHeight = d1 + d2 + 177;
        _topRect.sizeDelta    = new Vector2(_topRect.sizeDelta.x, topHeight);
        _middleRect.sizeDelta = new Vector2(_middleRect.sizeDelta.x, 761 - topHeight);

        // At level 10 the bar shows full and green, and the button is hidden.
        if (_remain.lv == 10)
        {
            _btnLvUp.gameObject.SetActive(false);
            _btnTip.text        = string.Empty;
            _slider.value       = 1f;
            _slider.fillRect    = _green;
            _sliderText.text    = Lang.Get("MAX");
        }
        else
        {
            var needSum = Cfg.Remains.GetRemainExpByMtidAndLv(_remain.mtid, _remain.lv);
            // The bar is drawn in two layers. With fillRect set to green, the value sizes green to
            // the current exp. Switching fillRect to yellow and setting the larger value sizes
            // yellow to current plus selected exp. E.g. exp 40, addExp 30 and needSum 100 give
            // green at 0.4 and yellow at 0.7.
            _slider.fillRect    = _green;
            _slider.value       = (float)_remain.exp / needSum;
            _slider.fillRect    = _yellow;
            _slider.value       = (float)(_remain.exp + addExp) / needSum;
            // The text may pass needSum when the selection spans more than one level, e.g.
            // "140/100", while the slider stops at full.
            _sliderText.text    = string.Format(Lang.Get("{0}/{1}"), _remain.exp + addExp, needSum);
            
            if (_list._listItems.Count == 0)
            {
                _btnLvUp.gameObject.SetActive(true);
                _btnText.text         = Lang.Get("前往探索");
                _btnLvUp.image.sprite = SpriteConfig.GetBtnSprite(BtnType.Yellow);
                _btnTip.text        = Lang.Get("请前往探索，收集更多的遗迹卡");
            }
            else
            {
                // When entries exist but none is selected, the button is hidden and a hint asks
                // for a choice.
                if (_chooseList.Count == 0)
                {
                    _btnLvUp.gameObject.SetActive(false);
                    _btnTip.text        = Lang.Get("请选择需要吞噬经验的遗迹卡");
                }
                else
                {
                    _btnText.text        = Lang.Get("升级");
                    _btnTip.text         = string.Empty;
                    _btnLvUp.image.sprite = SpriteConfig.GetBtnSprite(BtnType.Green);
                    _btnLvUp.gameObject.SetActive(true);
                }
            }
          
        }
    }

    /// <summary>
    /// Adds up the exp of the selected entries for this remain and caps it at NeedExpToMaxLv, so
    /// the preview never goes past max level.
    /// </summary>
    private int GetAllAddExp()
    {
        var exp = 0;
        foreach (var remainReformItem in _chooseList)
        {
            var addExp = Cfg.Remains.GetChooseItemAddExp(remainReformItem.GetItem(), _remain.mtid);
            exp += addExp;
        }

        var expToMaxLv = Singleton<RemainsInfo>.Instance.NeedExpToMaxLv(_remain);
        return Mathf.Min(exp, expToMaxLv);
    }

    /// <summary>
    /// Uses the uncapped sum. Once it reaches the exp left to max level, entries refuse new
    /// selections, but deselecting still works.
    /// </summary>
    private bool ReachMaxExpLimit()
    {
        var exp = 0;
        foreach (var remainReformItem in _chooseList)
        {
            var addExp = Cfg.Remains.GetChooseItemAddExp(remainReformItem.GetItem(), _remain.mtid);
            exp += addExp;
        }

        var expToMaxLv = Singleton<RemainsInfo>.Instance.NeedExpToMaxLv(_remain);
        return exp >= expToMaxLv;
    }

    /// <summary>
    /// Counts the selected entries per string key: part entries by their mtid (held in count),
    /// materials by item id. E.g. two parts of mtid 5 and one item 7 give {"5": 2, "7": 1}.
    /// </summary>
    private Dictionary<string, int> GetCost()
    {
        var dic = new Dictionary<string, int>();
        foreach (var remainReformItem in _chooseList)
        {
            var item = remainReformItem.GetItem();
            int key;
            if (item.id == 600)
            {
                key = item.count;
            }
            else
            {
                key = item.id;
            }

            if (dic.ContainsKey(key.ToString()))
            {
                dic[key.ToString()]++;
            }
            else
            {
                dic[key.ToString()] = 1;
            }
        }

        return dic;
    }
}


/// <summary>
/// One selectable consumable icon. The dialog gives it the shared selection set, a limit check and
/// a callback that redraws the top.
/// </summary>
public class RemainReformItem : ListItem
{
    private Image                      _qua;
    private Image                      _icon;
    private Button                     _choose;
    private GameObject                 _chooseObj;
    private HashSet<RemainReformItem> _chooseList;
    private P_Item                     _item;
    private Action                     _refreshTop;
    private Func<bool>                 _reachLimit;

    public override void OnCreate()
    {
        _icon      = transform.Find<Image>("Img_icon");
        _qua       = transform.Find<Image>("Img_qua");
        _chooseObj = transform.Find("Choose").gameObject;
        _choose    = transform.Find<Button>("Img_icon");
        // A click removes the entry if it is selected, or adds it unless the limit is reached.
        // After any change the entry redraws its own tick and asks the dialog to redraw.
        _choose.onClick.AddListener(() =>
        {
            if (_chooseList.Contains(this))
            {
                _chooseList.Remove(this);
            }
            else
            {
                if (_reachLimit())
                {
                    MessageManager.Show(Lang.Get("已达经验上限"));
                    return;
                }

                _chooseList.Add(this);
            }

            Refresh();
            _refreshTop();
        });
    }

    /// <summary>
    /// 选中自身
    /// </summary>
    public void ChoosePart()
    {
        // Used by auto-selection: it skips the limit check and the top redraw, which the dialog
        // runs itself afterwards.
        _chooseList.Add(this);
        Refresh();
    }

    /// <summary>
    /// 刷新
    /// </summary>
    /// <param name="exp"></param>
    /// <param name="chooseList"></param>
    /// <param name="reachLimit"></param>
    /// <param name="refreshTop"></param>
    public void Refresh(P_Item exp, HashSet<RemainReformItem> chooseList, Func<bool> reachLimit,
        Action refreshTop)
    {
        // Refresh(P_Item, ...) must run before the first click, because the click handler uses
        // these references.
        _reachLimit  = reachLimit;
        _refreshTop = refreshTop;
        _item       = exp;
        _chooseList = chooseList;
        Refresh();
    }

    /// <summary>
    /// 刷新
    /// </summary>
    private void Refresh()
    {
        // The item's count is passed as the display count; for part entries that is the part mtid.
        var fake = ItemForShow.Create(_item.id, _item.count);
        _icon.sprite = fake.GetIcon();
        _qua.color = _ColorConfig.GetQuaColorHSV(fake.GetQua());
        _chooseObj.SetActive(_chooseList.Contains(this));
    }

    /// <summary>
    /// 获取道标识
    /// </summary>
    /// <returns></returns>
    public P_Item GetItem()
    {
        return _item;
    }
}

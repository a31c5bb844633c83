/*
 * A tooltip placed next to an item, showing its quality-coloured name, its description, an
 * optional owned count and an optional second panel. The item-id overload builds the name,
 * description and quality through ItemForShow and hands them to the string overload. That overload
 * sets the text, sizes the tip, positions it and hides the second panel. Afterwards the item-id
 * overload sets the count line and the gilding panel, then SetSpecialContent may rewrite the
 * description for parts and for items 13036 and 13037. _defaultH, captured in OnCreate, is the
 * minimum description height used by SetSize.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class _D_ItemTip : TipDialog
{
    private Text _textItemName;
    private Text _textItemDesc;
    private RectTransform _TipTransform;
    private Text _countText;
    private RectTransform _tip2;
    private Text _textTitle2;
    private Text _textDesc2;
    private float _defaultH;

    protected override void InitRef()
    {
        _textItemName = transform.Find<Text>("Tip/Text_Name");
        _textItemDesc = transform.Find<Text>("Tip/Text_desc");
        _TipTransform = transform.Find<RectTransform>("Tip");
        _countText = transform.Find<Text>("Tip/Text_Count");
        _tip2 = transform.Find<RectTransform>("Tip/Tip2");
        _textTitle2 = _tip2.Find<Text>("Text_title");
        _textDesc2 = _tip2.Find<Text>("Text_desc");
    }

    protected override void OnCreate()
    {
        base.OnCreate();
        // Captured once from the prefab's layout, before any text has been set.
        _defaultH = _textItemDesc.rectTransform.rect.height;
    }

    public void OnShow(int itemid, int count, Vector3 itemPos, bool beneath = true, Camera camera = null)
    {
        var itemData = ItemForShow.Create(itemid, count);
        string itemName = itemData.GetName();
        string itemDesc = itemData.GetDesc();
        int qua = itemData.GetQua();
        // This call clears the count text and hides Tip2, so the count and panel steps below must
        // follow it.
        OnShow(itemName, qua, itemDesc, itemPos, beneath, camera);

        // A gilding material shown with count <= 0 gets the suit-effect panel, whose height is the
        // text's preferred height plus 80.
        if (Cfg.Gilding.IsGildingMat(itemid) && count <= 0)
        {
            _countText.text = "";
            _tip2.gameObject.SetActive(true);
            _textTitle2.text = Lang.Get("套装效果");
            _textDesc2.text = Cfg.Gilding.GetSuitBuffDesc(itemid, -1);
            _tip2.sizeDelta = new Vector2(_tip2.sizeDelta.x, _textDesc2.preferredHeight + 80);
        }
        else if (!GLobal.IsShip(itemid))
        {
            if (Cfg.Item.GetItemData(itemid).show_in_bag != 1)
            {
                _countText.text = "";
            }
            else
            {
                var item = Singleton<BagInfo>.Instance.GetItemCount(itemid);
                _countText.text = Lang.Get("拥有:{0}", GLobal.NumFormat(item));
            }
        }else
        {
            _countText.text = "";
        }
        // Runs after SetSize, so the tip keeps the size computed from the earlier description.
        SetSpecialContent(itemid, itemDesc);
    }
    
    public void OnShow(string name, int qua, string desc, Vector3 itemPos, bool beneath = true, Camera camera = null)
    {
        _countText.text = "";
        SetContent(name, qua, desc);
        SetSize();
        Direction dir = beneath ? Direction.Down : Direction.Up;
        SetTipPos(itemPos, _TipTransform, dir, new Vector2(0, 60), camera);
        _tip2.gameObject.SetActive(false);
    }

    private void SetSize()
    {
        // Example: with a default of 100, a preferred height of 140 gives 140 + 89 = 229, while 60
        // gives 100 + 89 = 189.
        var lineHeight = _textItemDesc.preferredHeight > _defaultH ? _textItemDesc.preferredHeight : _defaultH;
        _TipTransform.sizeDelta = new Vector2(_TipTransform.sizeDelta.x, lineHeight + 89);
    }

    void SetContent(string name, int qua, string desc)
    {
        _textItemName.color = _ColorConfig.GetQuaColor(qua);
        _textItemName.text = name;
        _textItemDesc.text = desc;
    }

    /// <summary>
    /// For a part mapped to a ship, the held count is compared to the parts needed to build the
    /// ship when it is not owned, or to the next upgrade's count when it is. The count shows green
    /// when there are enough and red when short, so 30 of 50 is red. A part with no mapping keeps
    /// the earlier description.
    /// </summary>
    void SetSpecialContent(int itemid, string desc)
    {
        if (Cfg.Item.GetItemType(itemid) == ItemType.Parts)
        {
            if (Cfg.Ship.ItemRefShip.ContainsKey(itemid))
            {
                int shipCid = Cfg.Ship.ItemRefShip[itemid];
                long item = Singleton<BagInfo>.Instance.GetItemCount(itemid);
                var shipInfo = Uinfo.Instance.ShipYard.FindShip(shipCid);
                if (shipInfo == null)
                {
                    int partCounts = Cfg.Ship.GetPlayerShipData(shipCid).itemno;
                    if (item >= partCounts)
                    {
                        desc += Lang.Get("\n<Color=#00FF33FF>合成战舰所需零件数 <Color=#00FF33FF>{0}</Color>/{1}</Color>", item,
                            partCounts);
                    }
                    else
                    {
                        desc += Lang.Get("\n<Color=#00FF33FF>合成战舰所需零件数 <Color=#FF3333FF>{0}</Color>/{1}</Color>", item,
                            partCounts);
                    }
                }
                else
                {
                    // disable_update_star == 1 or star_lv above 4 is treated as fully upgraded, so
                    // no count is shown.
                    if(shipInfo.disable_update_star == 1 || shipInfo.star_lv > 4)
                    {
                        desc += "\n<Color=#00FF33FF>战舰改造已满级</Color>";
                    }
                    else
                    {
                        int nextLvPartCount = Cfg.Ship.GetNextLvPickNum(shipCid, shipInfo.star_lv);
                        if (item >= nextLvPartCount)
                        {
                            desc += string.Format("\n<Color=#00FF33FF>改造所需零件数 <Color=#00FF33FF>{0}</Color>/{1}</Color>",
                                item, nextLvPartCount);
                        }
                        else
                        {
                            desc += string.Format("\n<Color=#00FF33FF>改造所需零件数 <Color=#FF3333FF>{0}</Color>/{1}</Color>", item,
                                nextLvPartCount);
                        }
                    }
                }
                _textItemDesc.text = desc;
            }
        }
        else if (itemid == 13036 || itemid == 13037)
        {
            var overflowActivity2084 = (ActInfo_2084)(Singleton<ActivityManager>.Instance.GetActivityInfo(2084));
            if (overflowActivity2084 != null)
            {
                // The description is used as a format string filled with the activity's Buff.
                // Without the activity, the earlier text stays.
                _textItemDesc.text = string.Format(desc, overflowActivity2084.Buff);
            }
        }
        else
        {
            _textItemDesc.text = desc;
        }
    }
}

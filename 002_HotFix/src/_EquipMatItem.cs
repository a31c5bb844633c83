/*
 * Wraps one material row (icon, name, owned amount, needed amount, buy button) under a given
 * transform, as a plain object rather than a component. Refresh reads the owned amount either from
 * resources or from the bag. It lowers the required count by the tech consumption buff of the base
 * that holds the open _D_TechCenter building. When the player is short, it marks the owned amount
 * red and shows the buy button. The buy click goes to the resource speed-up dialog for resources,
 * refuses items 2000–3000 that have no source, and otherwise opens the quick-get dialog.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class _EquipMatItem
{
    [SerializeField]
    private Image _matIcon;
    [SerializeField]
    private Text _matName;
    [SerializeField]
    private Text _matHaveNum;
    [SerializeField]
    private Text _matNeedNum;
    [SerializeField]
    private Button _btnBuy;

    public int ItemId { get; private set; }
    public int Count { get; private set; }

    public Transform transform;
    private Color normalColor = new Color(0f, 255f, 51f);

    public _EquipMatItem(Transform t)
    {
        transform = t;
        _matIcon = transform.Find<Image>("Icon", true);
        _matName = transform.FindText("Text", true);
        _matHaveNum = transform.FindText("Text_Have", true);
        _matNeedNum = transform.FindText("Text_Need", true);
        _btnBuy = transform.FindButton("Button", true);
        if (_btnBuy != null)
        {
            _btnBuy.onClick.SetListener(OnClikBuyBtn);
        }
    }

    public void Refresh(P_Item item)
    {
        Refresh(item.id, item.count, Cfg.Item.GetItemName(item.id));
    }

    /// <summary>
    /// Throws unless _D_TechCenter is open, because the building position it returns decides which
    /// buff reduction applies.
    /// </summary>
    public void Refresh(int itemId, int num, string itemName)
    {
        var dialog = DialogManager.GetInstanceOfDialog<_D_TechCenter>();
        if (dialog == null)
        {
            throw new Exception("_D_TechCenter should not be null when reserch");
        }

        Count = num;

        this.ItemId = itemId;
        _matName.text = itemName;
        long currency;
        // Item ids up to 3 are cast to ResType and read as resources; all other ids are counted
        // from the bag.
        if (itemId <= 3)
        {
            currency = Singleton<ResInfo>.Instance.GetResNumWithWell((ResType)itemId);
        }
        else
        {
            currency = Uinfo.Instance.Bag.GetItemCount(itemId);
        }
        _matHaveNum.text = GLobal.NumFormat(currency) ?? "";

        BaseType baseType = Cfg.Building.GetBaseTypeByPos(dialog.GetBuildingPos());
        // Count is overwritten with the reduced amount, which both the display and the buy dialogs
        // then use. Example: num 1000 with a reduction of 0.15 gives RoundToInt(850f) = 850.
        Count = Mathf.RoundToInt(Count * (1 - Singleton<BuffInfo>.Instance.GetTechConsumeReduce(baseType)));
        _matNeedNum.text = GLobal.NumFormat(Count) ?? "";
        _matIcon.sprite = Cfg.Item.GetItemIcon(this.ItemId);
        // The shortage test compares the owned amount with the reduced Count, not with the raw
        // num.
        if (currency < Count)
        {
            _matHaveNum.color = Color.red;
            _btnBuy.gameObject.SetActive(true);
        }
        else
        {
            _matHaveNum.color = normalColor;
            _btnBuy.gameObject.SetActive(false);
        }
    }

    private void OnClikBuyBtn()
    {
        if (DataItem.IsRes(ItemId))
        {
            DialogManager.Show<_D_SelectSpeedUp>().OnShowResource(ItemId, Count, false, null);
            return;
        }
        else if (ItemId >= 2000 && ItemId <= 3000)
        {
            var way = Cfg.ItemWay.GetItemWay2(ItemId);
            if (string.IsNullOrEmpty(way) || way.Equals("0"))
            {
                Alert.Ok(Lang.Get("暂未检测到物品的有效来源"));
                return;
            }
        }

        // The completion callback closes the workshop, airship and fleet dialogs, but only those
        // that are currently open.
        DialogManager.Show<_D_QuickGetProp>().OnShowDrawing(ItemId, Count, () =>
        {
            if (DialogManager.GetInstanceOfDialog<_D_Workshop>())
            {
                DialogManager.GetInstanceOfDialog<_D_Workshop>().Close();
            }
            if (DialogManager.GetInstanceOfDialog<_D_Airship>())
            {
                DialogManager.GetInstanceOfDialog<_D_Airship>().Close();
            }
            if (DialogManager.GetInstanceOfDialog<_D_Fleet>())
            {
                DialogManager.GetInstanceOfDialog<_D_Fleet>().Close();
            }
        });
    }
}

/*
 * Shows a tooltip listing a mission's configured rewards. _D_MissionTip.OnShow parses the reward
 * string from the mission config and fills a ListView with exactly five rows: a MissionRewardItem
 * for each parsed reward and a MissionRewardEmptyItem for each unused slot. It then positions the
 * tip below the given world point.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One filled reward row. OnCreate must run before Refresh so that the four child references exist.
/// </summary>
internal class MissionRewardItem : ListItem
{
    private Image _imgIcon;
    private Image _imgQua;
    private Text _textName;
    private Text _textNum;

    public override void OnCreate()
    {
        _imgIcon = transform.FindImage("Img_Icon");
        _imgQua = transform.FindImage("Img_Qua");
        _textName = transform.FindText("Text_Name");
        _textNum = transform.FindText("Text_Num");
    }

    /// <summary>
    /// The name, the "x"-prefixed formatted count, the icon and the quality colour all come from
    /// one ItemForShow built from the item's id and count.
    /// </summary>
    public void Refresh(P_Item item)
    {
        ItemForShow itemShow = ItemForShow.Create(item.id, item.count, -1);
        _textName.text = itemShow.GetName();
        _textNum.text = "x" + GLobal.NumFormat(itemShow.GetCount());
        _imgIcon.sprite = itemShow.GetIcon();
        _imgQua.color = _ColorConfig.GetQuaColorHSV(itemShow.GetQua());
    }
}

/// <summary>
/// Placeholder row with no behaviour, built from the "Empty" template so that unused slots still
/// take up space.
/// </summary>
internal class MissionRewardEmptyItem : ListItem
{
    public override void OnCreate()
    {
    }
}

public class _D_MissionTip : TipDialog
{
    private ListView _rewardListView;
    private RectTransform _tip;
    protected override void InitRef()
    {
        _tip = this.Find<RectTransform>("Tips");
        RectTransform content = this.Find<RectTransform>("Tips/Content");
        Transform iconRef = content.Find("Icon");
        // The "Icon" child becomes the template for MissionRewardItem, and the "Empty" child is
        // registered next as the template for the placeholder rows.
        _rewardListView = ListView.Create<MissionRewardItem>(content, iconRef.gameObject);
        _rewardListView.AddItemModel<MissionRewardEmptyItem>(content.Find("Empty").gameObject);

    }

    public void OnShow(P_Mission info, Vector3 worldPos)
    {
        _rewardListView.Clear();
        P_Item[] items = GlobalUtils.ParseItem(Cfg.Mission.GetData(info.tid).reward);
        // There are always five slots: 3 rewards give 3 filled rows plus 2 empty ones, and rewards
        // past the fifth are not shown.
        for (int i = 0; i < 5; i++)
        {
            if (i < items.Length)
            {
                _rewardListView.AddItem<MissionRewardItem>().Refresh(items[i]);
            }
            else
            {
                _rewardListView.AddItem<MissionRewardEmptyItem>();
            }
        }
        // The tip hangs in the Down direction from worldPos with a 30-unit vertical offset.
        SetTipPos(worldPos, _tip, Direction.Down, new Vector2(0, 30));
    }
}

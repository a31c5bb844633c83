/*
 * Tells the player that an abandoned resource building slot needs an item to be rebuilt. OnShow
 * parses the slot's unlock_item config. It shows the first parsed item's icon and owned/required
 * count, plus the building's name and icon. The button closes this dialog and opens the stages
 * dialog at the rebel dungeon given to OnShow. If that dungeon is not yet unlocked, it also shows
 * an alert naming the rebel to defeat.
 */
using UnityEngine;
using UnityEngine.UI;
public class _D_Top_RebuildResField : Dialog
{
    Text _textTitle;
    Image _imgCostItem;
    Image _imgUnlockBuilding;
    Text _textCostItemCount;
    Text _textDesc;
    Button _btnToGet;

    int _buildingPos;
    int _mid;

    protected override void InitRef()
    {
        _imgCostItem = transform.Find<Image>("Image/ItemIcon");
        _imgUnlockBuilding = transform.Find<Image>("Image/BuildingIcon");
        _textTitle = transform.Find<JDText>("Title");
        _textCostItemCount = transform.Find<JDText>("Image/ItemCount");
        _textDesc = transform.Find<JDText>("Desc");
        _btnToGet = transform.Find<Button>("Button");
    }

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void OnCreate()
    {
        _btnToGet.onClick.AddListener(() =>
        {
            Close();
            // This dialog closes before the stages dialog opens, and the alert comes after, so it
            // appears on top of the stages dialog.
            DialogManager.Show<_D_Stages>().OnShow(_mid, 0.5f);
            if (!Singleton<StageInfo>.Instance.IsRebelUnlock(_mid))
                Alert.Ok(Lang.Get("击败叛军{0}后可兑换建筑图纸", Cfg.Rebel.GetRebelDugeonName(_mid)));
        });
    }

    // mid -> 获取资源建筑所需要的物品对应副本Id
    public void OnShow(int buildingPos, int rebelId)
    {
        _buildingPos = buildingPos;
        _mid = rebelId;
        string unlockString = Cfg.Building.UnlockData[buildingPos].unlock_item;
        P_Item[] itemInfo = GlobalUtils.ParseItem(unlockString);
        // Throws when the unlock string parses to no items, putting the building position in the
        // message. When it parses to several items, only the first is used.
        if (itemInfo.Length == 0)
            throw new System.AccessViolationException("cannot find cost item, buildingpos = " + buildingPos);
        int itemId = itemInfo[0].id;
        int count = itemInfo[0].count;
        string itemName = Cfg.Item.GetItemName(itemId);
        string buildingName = Cfg.Building.GetBuildingName(buildingPos);
        _textTitle.text = Lang.Get("重建{0}", buildingName);
        _imgCostItem.sprite = Cfg.Item.GetItemIcon(itemId);
        // Shows plain owned/required text with no colour, for example "3/5".
        _textCostItemCount.text = string.Format("{0}/{1}", Singleton<BagInfo>.Instance.GetItemCount(itemId), count);
        _imgUnlockBuilding.sprite = Cfg.Building.GetBuildingIcon(buildingPos);
        _textDesc.text = Lang.Get("该矿场废弃已久，需要{0}重新建设才能开启", itemName);
    }
}

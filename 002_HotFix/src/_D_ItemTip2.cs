/*
 * A tooltip listing the rewards encoded in a reward string. OnShow parses the string with
 * GlobalUtils.ParseItem and adds one RewardItem row per item to a ListView, which uses the tip's
 * Icon child as its template. It then positions the tip below the given world position. An empty
 * string shows a message and closes instead.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class _D_ItemTip2 : TipDialog
{

    private ListView _rewardListView;
    private RectTransform _tip;
    
    internal class RewardItem : ListItem
    {

        private Image _imgIcon;
        private Image _imgQua;
        private Text _textName;
        private Text _textNum;
        private Button _detail;

        public override void OnCreate()
        {
            _imgIcon = transform.FindImage("Img_Icon");
            _imgQua = transform.FindImage("Img_Qua");
            _textName = transform.FindText("Text_Name");
            _textNum = transform.FindText("Text_Num");
            _detail = _imgIcon.GetComponent<Button>();
        }

        public void Refresh(P_Item item)
        {
            var itemData = ItemForShow.Create(item.id, item.count);
            _textName.text = itemData.GetName();
            _textNum.text = "x" + GLobal.NumFormat(itemData.GetCount());
            _imgIcon.sprite = itemData.GetIcon();
            _imgQua.color = _ColorConfig.GetQuaColorHSV(itemData.GetQua());
            // Clicking a reward's icon opens its own item tip through ItemHelper, anchored to that
            // icon.
            _detail.onClick.SetListener(() => { ItemHelper.ShowTip(item.id,item.count, _detail.transform); });
        }

    }

    protected override void InitRef()
    {
        _tip = transform.Find<RectTransform>("Tips");
        var default_Icon = _tip.Find("Icon");
        _rewardListView = ListView.Create<RewardItem>(_tip, default_Icon.gameObject);
    }

    public void OnShow(string reward, Vector3 worldPos)
    {
        if (string.IsNullOrEmpty(reward))
        {
            MessageManager.Show(Lang.Get("奖励为空"));
            Close();
            return;
        }
        _rewardListView.Clear();
        var itemList = GlobalUtils.ParseItem(reward);
        for (var i = 0; i < itemList.Length; i++)
        {
            var item = itemList[i];
            _rewardListView.AddItem<RewardItem>().Refresh(item);
        }
        // The layout is rebuilt first so SetTipPos places the tip using its size with the new
        // rows.
        LayoutRebuilder.ForceRebuildLayoutImmediate(_tip);
        SetTipPos(worldPos, _tip, Direction.Down,new Vector2(0,30));
    }
}

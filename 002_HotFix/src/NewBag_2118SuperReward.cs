/*
 * A non-fullscreen dialog shows the big rewards for activity 2118's current step in four slots
 * that already exist in the layout. OnShow fills one slot per config entry in order and hides any
 * slot without an entry. Each slot gets a round title from its index, shows the first reward of
 * its entry, and opens an item tip when its icon is tapped.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class _D_Top_2118BigRewardTips : Dialog
{
    private List<_Act2118SuperRewardItem> _itemList;

    private Button _btnClose;
    
    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void InitRef()
    {
        // The four prebuilt slots get the behaviour attached here, so at most four config entries
        // can ever be shown.
        _itemList = new List<_Act2118SuperRewardItem>
        {
            transform.Find("Main/Scroll View/Viewport/Content/ListItemModel1").gameObject.AddBehaviour<_Act2118SuperRewardItem>(),
            transform.Find("Main/Scroll View/Viewport/Content/ListItemModel2").gameObject.AddBehaviour<_Act2118SuperRewardItem>(),
            transform.Find("Main/Scroll View/Viewport/Content/ListItemModel3").gameObject.AddBehaviour<_Act2118SuperRewardItem>(),
            transform.Find("Main/Scroll View/Viewport/Content/ListItemModel4").gameObject.AddBehaviour<_Act2118SuperRewardItem>(),
        };

        // The "bg" object serves as the close button.
        _btnClose = transform.Find<Button>("bg");
    }

    protected override void OnCreate()
    {
        _btnClose.onClick.AddListener(Close);
    }

    public void OnShow()
    {
        ActInfo_2118 actInfo = ActInfo_2118.Instance;
        if(actInfo == null)
            return;

        var list = Cfg.Activity2118.GetSuperRewardList(actInfo.ActInfo.step);
        for(int i = 0; i < _itemList.Count; i++)
        {
            // Slots past the config count are hidden. For example, 3 entries show slots 0 to 2 and
            // hide slot 3, and a fifth entry is never shown.
            _itemList[i].gameObject.SetActive(i < list.Count);
            if (i < list.Count)
            {
                _itemList[i].Init(i, list[i]);
            }
        }
    }
}

public class _Act2118SuperRewardItem : JDBehaviour
{
    private JDText _textTitle;
    private Image _icon;
    private Image _iconQua;
    private JDText _textCount;
    private JDText _textName;

    private Button _btnTips;

    /// <summary>
    /// Reward used by the tip button, set in Init.
    /// </summary>
    private P_Item _item;

    public override void Awake()
    {
        _textTitle = transform.Find<JDText>("TextTitle");
        _icon = transform.Find<Image>("Image/ImageIcon");
        _iconQua = transform.Find<Image>("Image/QuaBg");
        _textCount = transform.Find<JDText>("Image/TextCount");
        _textName = transform.Find<JDText>("TextName");
        _btnTips = transform.Find<Button>("Image/ImageIcon");

        _btnTips.onClick.AddListener(() =>
        {
            ItemHelper.ShowTip(_item.id, _item.count, _btnTips.transform);
        });
    }

    public void Init(int index, cfg_act_2118_super_reward cfg)
    {
        // Indexes 0 to 3 map to the first through fourth round titles; any other index clears the
        // title.
        switch (index)
        {
            case 0:
                {
                    _textTitle.text = Lang.Get("第一轮奖励");
                }
            break;
            case 1:
                {
                    _textTitle.text = Lang.Get("第二轮奖励");
                }
            break;
            case 2:
                {
                    _textTitle.text = Lang.Get("第三轮奖励");
                }
            break;
            case 3:
                {
                    _textTitle.text = Lang.Get("第四轮奖励");
                }
            break;
            default:
                _textTitle.text = string.Empty;
            break;
        }

        var rewards = GlobalUtils.ParseItem(cfg.reward);
        // Only the first parsed reward is shown, and it is stored for the tip.
        P_Item reward = rewards[0];
        _item = reward;
        _icon.sprite = Cfg.Item.GetItemIcon(reward.Id);
        _iconQua.color = _ColorConfig.GetQuaColorHSV(Cfg.Item.GetItemQua(reward.Id));
        _textCount.text = Lang.Get("x{0}", GLobal.NumFormat(reward.Num));
        _textName.text = Cfg.Item.GetItemName(reward.Id);
    }
}

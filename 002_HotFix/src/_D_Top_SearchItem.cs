/*
 * Shows the loot of a defeated rebel, looked up in config by its mid, with title, quality colour,
 * count and price. After OnShow, a click claims it: ids 70014 and 70015 go through
 * GetRebelSpecialEquip, other items through GetRebelPaper when the player holds enough of item 34
 * to cover the price. OnShowPreview shows the same data with the button disabled. Every click
 * closes the dialog, and OnClose invokes the caller's callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class _D_Top_SearchItem : Dialog
{
    private UnityEngine.UI.Text _textTitle;
    private UnityEngine.UI.Text _textItemName;
    private UnityEngine.UI.Button _btnSearch;
    private UnityEngine.UI.Text _textPrice;

    private UnityEngine.UI.Image _iconItem;
    private UnityEngine.UI.Image _iconItemQua;
    private UnityEngine.UI.Text _textItemCount;

    private int _itemId;
    private int _price;
    private P_Rebel_state _rebelState;
    private UnityEngine.UI.Button _closeBtn;
    private System.Action _callback;
    protected override void InitRef()
    {
        _textTitle = transform.FindText("Title");
        _textItemName = transform.FindText("Equip/equipName");
        _btnSearch = transform.FindButton("Btn");
        _textPrice = transform.FindText("Btn/Text_Price");
        _textItemCount = transform.FindText("Equip/Icon/Text_Count");
        _iconItem = transform.FindImage("Equip/Icon/Icon");
        _iconItemQua = transform.FindImage("Equip/Icon/Qua");
        _closeBtn = transform.Find<UnityEngine.UI.Button>("CloseButton", true);
    }

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void OnCreate()
    {
        _btnSearch.onClick.AddListener(() =>
        {
            Game.Instance.AudioManager.PlaySound(AudioType.DialogRewardButton);
            // These two item ids are claimed without a price check; on success the single item is
            // shown as a reward and the callback runs.
            if (_rebelState != null && (_itemId == 70014 || _itemId == 70015))
            {
                Singleton<StageInfo>.Instance.GetRebelSpecialEquip(_rebelState, () =>
                {
                    MessageManager.ShowRewards(new P_Item(_itemId, 1));
                    _callback?.Invoke();
                });
                Close();
            }
            else if (_rebelState != null && ItemHelper.IsCountEnough(34, _price))
            {
                Singleton<StageInfo>.Instance.GetRebelPaper(_rebelState, (item) =>
                {
                    MessageManager.ShowRewards(item.get_items);
                });
                Close();
            }
            // Every click ends here, whether or not a request was sent.
            Close();
        });
        _closeBtn.onClick.AddListener(Close);
    }

    /// <summary>
    /// The callback runs whenever the dialog closes, including the Close calls made by the search
    /// button.
    /// </summary>
    protected override void OnClose()
    {
        _callback?.Invoke();
    }

    public void OnShow(P_Rebel_state rebelInfo, System.Action callback = null)
    {
        _textPrice.gameObject.SetActive(true);
        _rebelState = rebelInfo;
        var item = Cfg.Rebel.GetRewardData(rebelInfo.mid);
        _itemId = item.id;
        _price = item.price;
        _iconItem.sprite = Cfg.Item.GetItemIcon(_itemId);
        _iconItemQua.color = _ColorConfig.GetQuaColorHSV(Cfg.Item.GetItemQua(_itemId));
        _textItemName.text = string.Format(Lang.Get("恭喜获得:<Color={0}>{1}</Color>"), _ColorConfig.GetQuaColorText(Cfg.Item.GetItemQua(_itemId)), Cfg.Item.GetItemName(_itemId));
        _textItemCount.text = string.Format("x{0}", GLobal.NumFormat(item.count));
        // The two special ids get a title naming the item; every other item uses the generic loot
        // title.
        if (_itemId == 70014 || _itemId == 70015)
        {
            _textTitle.text = Lang.Get("回收{0}", Cfg.Item.GetItemName(_itemId));
        }
        else
        {
            _textTitle.text = Lang.Get("回收战利品");
        }
        // A zero price shows the localized free label and a quality-3 button colour; a positive
        // price shows the number and a quality-4 colour.
        _textPrice.text = _price > 0 ? _price.ToString() : Lang.Get("免费");
        _btnSearch.image.color = _price > 0 ? _ColorConfig.GetQuaColorHSV(4) : _ColorConfig.GetQuaColorHSV(3);
        _btnSearch.interactable = true;
        _callback = callback;
    }

    /// <summary>
    /// Leaves _rebelState and _callback as they were and disables the button, so the preview cannot
    /// claim anything.
    /// </summary>
    public void OnShowPreview(int mid)
    {
        _textPrice.gameObject.SetActive(true);
        var item = Cfg.Rebel.GetRewardData(mid);
        _itemId = item.id;
        _price = item.price;
        _iconItem.sprite = Cfg.Item.GetItemIcon(_itemId);
        _iconItemQua.color = _ColorConfig.GetQuaColorHSV(Cfg.Item.GetItemQua(_itemId));
        _textItemName.text = string.Format(Lang.Get("恭喜获得:<Color={0}>{1}</Color>"), _ColorConfig.GetQuaColorText(Cfg.Item.GetItemQua(_itemId)), Cfg.Item.GetItemName(_itemId));
        _textItemCount.text = string.Format("x{0}", GLobal.NumFormat(item.count));
        if (_itemId == 70014 || _itemId == 70015)
        {
            _textTitle.text = Lang.Get("回收{0}", Cfg.Item.GetItemName(_itemId));
        }
        else
        {
            _textTitle.text = Lang.Get("回收战利品");
        }
        _textPrice.text = _price > 0 ? _price.ToString() : Lang.Get("免费");
        _btnSearch.interactable = false;
    }
}

/*
 * Lets the player page through VIP levels from 0 to the max level and see each level's privileges
 * and gift. Awake finds the widgets, then OnCreate reads the max level and wires the buttons.
 * OnShow starts browsing at the player's current shop level. _showId is the shared browsed level:
 * the arrow buttons move it, and ShowVipPrivilege redraws the gift list, the privilege text and
 * the arrow visibility from it. The gift button opens the gift dialog for the browsed level and
 * closes the recharge dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class _RechargeTab2 : TabViewBase
{
    Text _lvGiftText;

    Button _vipBtn1;
    Button _vipBtn3;
    Button _giftBtn;
    Transform _gridTran;
    GameObject _itemPref;

    Text _priviTittle;
    Text _privilegeText;
    GameObject _tipGo;
    CanvasGroup _canvasGroup;
    /// <summary>
    /// _curLv is the player's shop level from the last show, and _showId is the level being viewed.
    /// </summary>
    int _curLv;
    int _maxLv;
    int _showId;

    public override void Awake()
    {
        base.Awake();
        _vipBtn1 = transform.Find<Button>("Inf/Tab/Button1");
        _vipBtn3 = transform.Find<Button>("Inf/Tab/Button3");
        _giftBtn = transform.Find<Button>("Inf/Gift/GetButton");
        _lvGiftText = transform.Find<JDText>("Inf/Gift/Text");
        _gridTran = transform.Find<Transform>("Inf/Gift/Scroll View/Viewport/Content");
        _itemPref = transform.Find<GameObject>("Inf/Gift/IconPref");

        _privilegeText = transform.Find<JDText>("Inf/Privilege/Scroll View/Viewport/TextPrivilege");
        _priviTittle = transform.Find<JDText>("Inf/Privilege/TextLv");
        _tipGo = transform.Find<GameObject>("Inf/Gift/Tip");
    }

    public override void OnCreate()
    {
        InitData();
        InitListener();
   }

    void InitListener()
    {
        _vipBtn1.onClick.SetListener(() =>
        {
            // The clamping keeps _showId between 0 and _maxLv even though the hidden arrows are
            // only faded out.
            _showId = Mathf.Max(0, _showId - 1);
            AudioManager.Instace.PlaySound(AudioType.UI_effect, 120);
            ShowVipPrivilege();
        });

        _vipBtn3.onClick.SetListener(() =>
        {
            _showId = Mathf.Min(_maxLv, _showId + 1);
            AudioManager.Instace.PlaySound(AudioType.UI_effect, 120);
            ShowVipPrivilege();
        });

        _giftBtn.onClick.SetListener(() =>
        {
            AudioManager.Instace.PlaySound(AudioType.UI_effect, 9);
            var id = Singleton<GiftManager>.Instance.GetGiftByVipLevel(_showId);
            var _D_Gift = DialogManager.Show<_D_Gift>();
            _D_Gift.OnShowById(id);
            DialogManager.CloseDialog<_D_Recharge>();
        });

    }

    void InitData()
    {
        // InitData must run before the buttons are used, because _vipBtn3 clamps to _maxLv.
        _maxLv = Cfg.Vip.MaxVip();
    }

    public override void OnShow()
    {
        _OnShow();
    }

    void _OnShow()
    {
        _curLv = Uinfo.Instance.VipShop.GetShopInfo().shop_level;

        _showId = _curLv;
        ShowVipPrivilege();
    }

    void ShowVipPrivilege()
    {
        ShowVipGift();
        ShowVipContent();

        // The arrow at either end goes invisible through alpha 0: at level 0 the back arrow, at
        // _maxLv the forward arrow.
        _vipBtn1.GetComponent<CanvasGroup>().alpha = _showId == 0 ? 0 : 1;
        _vipBtn3.GetComponent<CanvasGroup>().alpha = _showId == _maxLv ? 0 : 1;
    }

    void ShowVipGift()
    {
        // Removes the icons built for the last viewed level so only this level's gifts appear.
        for (int i = _gridTran.childCount - 1; i >= 0; i--)
        {
            JDBehaviour.Destroy(_gridTran.GetChild(i).gameObject);
        }
        _lvGiftText.text = string.Format(Lang.Get("VIP{0} 礼包"), _showId);
        var gift = Singleton<GiftManager>.Instance.GetGiftByVipLevel(_showId);

        // A gift id of 0 or less hides the whole gift block, which is the tip's parent.
        if (gift <= 0)
        {
            _tipGo.transform.parent.gameObject.SetActive(false);
            return;
        }
        var items = Cfg.Gift.GetItemListById(gift);
        if (items.Count > 0)
        {
            _tipGo.transform.parent.gameObject.SetActive(true);
            // With no purchase list yet, the tip is hidden and the button is offered.
            if (Singleton<GiftManager>.Instance.BuyVipGiftList == null)
            {
                _tipGo.SetActive(false);
                _giftBtn.gameObject.SetActive(true);
            }
            else
            {
                // The tip shows when this gift has already been bought.
                _tipGo.SetActive(Singleton<GiftManager>.Instance.BuyVipGiftList.Contains(gift));
                // The button is hidden for levels more than two above the player's: at level 3,
                // viewing 6 hides it, while viewing 5 shows it unless already bought.
                if (_showId > _curLv + 2)
                {
                    _giftBtn.gameObject.SetActive(false);
                }
                else
                {
                    _giftBtn.gameObject.SetActive(!Singleton<GiftManager>.Instance.BuyVipGiftList.Contains(gift));
                }
            }

            for (int i = 0; i < items.Count; i++)
            {
                // Each icon is a copy of the template, with its scale reset and the copy turned
                // on.
                var go = UnityEngine.Object.Instantiate(_itemPref, _gridTran);
                go.transform.localScale = Vector3.one;
                go.SetActive(true);
                var text = go.transform.Find<Text>("Text");
                var icon = go.transform.Find<Image>("Icon");
                var qua = go.transform.Find<Image>("Qua");
                var item = items[i];
                var itemInfo = ItemForShow.Create(item.id, item.count);
                icon.sprite = itemInfo.GetIcon();
                text.text = "×" + item.count.ToString();
                itemInfo.SetUI(icon, text, qua);
                // item and go are declared inside the loop, so each icon's tip shows its own item
                // at its own position.
                go.GetComponent<Button>().onClick.SetListener(() => {
                    var dialog = DialogManager.Show<_D_ItemTip>();
                    dialog.OnShow(item.id, item.count, go.transform.position);
                });
            }
        }
    }


    void ShowVipContent()
    {
        _priviTittle.text = string.Format(Lang.Get("VIP{0} 特权"), _showId);
        _privilegeText.text = Cfg.Vip.GetDescById(_showId);
    }
}

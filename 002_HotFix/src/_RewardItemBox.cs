/*
 * Wraps one reward slot: SetItem stores the id and count and shows either the icon with a count
 * text or, for id 0, the blank placeholder; clicking opens an item tip for the stored item.
 */
using UnityEngine;
using UnityEngine.UI;

class _RewardItemBox {
    UnityEngine.Transform transform;

    GameObject gameObject { get { return transform.gameObject; } }

    Image _icon;
    GameObject _objBlank;
    Text _textCount;
    Button _btn;

    int _itemId;
    long _count;

    public _RewardItemBox(UnityEngine.Transform t) {
        this.transform = t;

        _icon = transform.Find<Image>("ImageIcon", true);
        _objBlank = transform.Find<GameObject>("ImageNull", true);
        _textCount = transform.Find<Text>("Text", true);

        _btn = transform.GetComponent<Button>();
        // Clicks before SetItem, or with an id of 0 or less, do nothing; the long count is cast to
        // int for the tip.
        _btn.onClick.AddListener(delegate {
            if (_itemId <= 0) {
                return;
            }
            ItemHelper.ShowTip(_itemId, (int)_count, _btn.transform);
        });
    }

    public void SetItem(int itemId, long count = 0) {
        _itemId = itemId;
        _count = count;

        if (itemId == 0) {
            _icon.gameObject.SetActive(false);
            _textCount.gameObject.SetActive(false);
            _objBlank.SetActive(true);
        } else {
            _icon.gameObject.SetActive(true);
            _textCount.gameObject.SetActive(true);
            _objBlank.SetActive(false);

            _icon.sprite = Cfg.Item.GetItemIcon(itemId);

            // Ids 801 and 803 show no count, ids 29 through 32 always show x1 whatever the count,
            // and all others show the formatted count.
            if (itemId == 801 || itemId == 803) {
                _textCount.text = "";
            } else if(itemId>=29 && itemId <= 32) {
                _textCount.text = Lang.Get("x{0}", 1);
            } else {
                _textCount.text = Lang.Get("x{0}", GLobal.NumFormat(count));
            }
        }
    }
}

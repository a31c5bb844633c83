/*
 * A material slot in the reform view. Refresh fills it from a P_Item, or shows an empty
 * placeholder for null, then writes an owned/needed count coloured green or red. Item id 400 is
 * handled apart from ordinary bag items, both for counting and for the dialog opened on click.
 * _item, _hasCount and _needCount keep their values from the last Refresh, and the click handler
 * uses _item.
 */
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// 战术改造，材料item
/// </summary>
public class _CaptEquipNeedItem : ListItem
{
    private Image _icon;
    private Image _qua;
    private Image _emptyImg;
    private Text _num;
    private P_Item _item;
    private Button _btn;

    private GameObject _redPoint;

    /// <summary>
    /// 物品拥有数量
    /// </summary>
    private long _hasCount;
    /// <summary>
    /// 物品需要数量
    /// </summary>
    private int _needCount;



    public override void OnCreate()
    {
        _icon = transform.Find<Image>("Img_icon");
        _qua = transform.Find<Image>("Img_qua");
        _emptyImg = transform.Find<Image>("ImageNull");
        _num = transform.Find<Text>("Text_num");
        _btn = transform.Find<Button>("Img_icon");

        _redPoint = transform.Find("RedPoint").gameObject;


        // The listener reads _item from the last Refresh. The button sits on the icon, which
        // Refresh hides when the item is null.
        _btn.onClick.AddListener(() =>
        {
            if (_item.id == 400)
            {
                ItemForShow item = ItemForShow.Create(_item.id, _item.count);
                DialogManager.Show<_D_ItemTip>().OnShow(item.GetName(), item.GetQua(), item.GetDesc(), transform.position);
            }
            else
            {
                DialogManager.Show<_D_CaptEquipMat>().OnShow(_item);
            }

        });
    }

    public void Refresh(P_Item item)
    {
        _item = item;
        if (item == null)
        {
            _emptyImg.gameObject.SetActive(true);
            _icon.gameObject.SetActive(false);
            _qua.gameObject.SetActive(false);

            _num.text = string.Empty;

            _redPoint.SetActive(false);
        }
        else
        {
            _emptyImg.gameObject.SetActive(false);
            _icon.gameObject.SetActive(true);
            _qua.gameObject.SetActive(true);


            ItemForShow ins = ItemForShow.Create(item.id, item.count);

            _icon.sprite = ins.GetIcon();
            _qua.color = _ColorConfig.GetQuaColorHSV(ins.GetQua());


            if (item.id == 400)
            {
                _redPoint.SetActive(false);

                // For id 400 the item's count is passed to GetEquipCount as its argument, and
                // exactly one is needed.
                _hasCount = Uinfo.Instance.CaptEquip.GetEquipCount(item.count);
                _needCount = 1;
            }
            else
            {
                //物品
                _hasCount = Uinfo.Instance.Bag.GetItemCount(item.id);
                _needCount = _item.count;

                int matNum = Singleton<CaptEquipInfo>.Instance.GetMatBaseNum(item.id);
                // This is the needed count times the per-item base conversion. For example, a need
                // of 3 at 10 each gives 30, so with 30 base material and only 2 owned the red
                // point shows.
                int mineToMatNum = _needCount * Cfg.CaptEquip.GetToBaseNum(item.id);

                //材料足够，但物品无法兑换时，显示红点
                if (matNum >= mineToMatNum && _hasCount < _needCount)
                {
                    _redPoint.SetActive(true);
                }
                else
                {
                    _redPoint.SetActive(false);
                }
            }

            // For example, 2 owned of 3 needed renders as <Color=#ff0000ff>2</Color>/3, with both
            // numbers passed through NumFormat.
            string color = (_hasCount >= _needCount) ? "#00ff00ff" : "#ff0000ff";
            _num.text = string.Format("<Color={2}>{0}</Color>/{1}", GLobal.NumFormat(_hasCount), GLobal.NumFormat(_needCount), color);
        }
    }
}

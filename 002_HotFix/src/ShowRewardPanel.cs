/*
 * Runs a reward popup. The constructor finds the scroll view, title, note and OK button under the
 * given root, creates a list of PrizeItems rows, and wires OK to call onConfirm and then the _ac
 * field. Each row shows one reward from one of three sources: item data, a P_Item2 entry or a
 * fleet chip. The row remembers that source, so a click opens the matching tip or detail dialog.
 */
using System;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.Events;

public class ShowRewardPanel
{
    public GameObject _objMain;
    public ListView _list;
    public ScrollRect _scroll;
    public Button _ok;
    public Text _txtOk, _title, _note;
    public GameObject _effect;
    private Transform _tempCaptainCorner = null;

    /// <summary>
    /// 点击确定按钮以后的回调
    /// </summary>
    public Action _ac;

    public ShowRewardPanel(GameObject mainObj, Action onConfirm)
    {
        _objMain = mainObj;
        _scroll = _objMain.transform.Find<ScrollRect>("Scroll View");
        _ok = _objMain.transform.Find<Button>("Btn");
        _title = _objMain.transform.Find<Text>("Text_title");
        _note = _objMain.transform.Find<Text>("Text_note");
        _txtOk = _objMain.transform.Find<Text>("Btn/Text");
        _effect = _objMain.transform.Find<GameObject>("Effect");

        _list = ListView.Create<PrizeItems>(_scroll.transform);

        // onConfirm is fixed at construction, while _ac can be set later. Both run in this order,
        // and either may be null.
        _ok.onClick.AddListener(() =>
        {
            if (onConfirm != null)
            {
                onConfirm();
            }

            if (_ac != null)
            {
                _ac();
            }
        });

    }


    public class PrizeItems : ListItem
    {
        Image icon, qua;
        Text name, num;
        Button _btn;
        private Transform _tempCaptainCorner = null;
        private Transform _rareTag = null;
        private Transform _alwaysTag = null;
        private IItemData _item = null;
        private P_Item2 _item2 = null;
        private P_FleetChipInfo _chipFleet = null;
        Color _goldColor = new Color(255f / 255, 204f / 255, 0f / 255, 1f);
        Color _normalColor = new Color(0f, 204f, 1f, 1f);
        private const int TextLength = 4;
        public override void OnCreate()
        {
            icon = transform.Find<Image>("icon/Img_icon");
            qua = transform.Find<Image>("icon/Img_qua");
            name = transform.Find<Text>("icon/Text_name");
            num = transform.Find<Text>("icon/Text_num");

            _btn = transform.GetComponent<Button>();
            // Each Refresh overload clears the other two sources, so only one of these branches
            // runs for a row.
            _btn.onClick.AddListener(() =>
            {
                if (_item != null)
                {
                    DialogManager.Show<_D_ItemTip>()
                        .OnShow(_item.Id, _item.Num, icon.transform.position);
                }
                if (_item2 != null)
                {
                    ItemHelper.ShowTip(_item2.id, _item2.count, icon.transform, _item2.rate);
                }
                if (_chipFleet != null)
                {
                    DialogManager.Show<_D_PreviewChipDetail>().OnRewardShowDetail(_chipFleet);
                }
            });

            _tempCaptainCorner = transform.Find("icon/Corner");
            _rareTag = transform.Find("icon/CornerRare");
            _alwaysTag = transform.Find("icon/CornerAlways");
        }
        public void Refresh(IItemData item)
        {
            _item = item;
            _item2 = null;
            _chipFleet = null;
            // For gilding materials the tip gets a copy with count 0. The row itself still shows
            // the original count, because the display below is built from item, not _item.
            if (Cfg.Gilding.IsGildingMat(_item.Id))
            {
                _item = new P_Item() { id = _item.Id, count = 0 };
            }
            ItemForShow i = ItemForShow.Create(item.Id, item.Num, item.Extra);
            icon.sprite =i.GetIcon();
            qua.color = _ColorConfig.GetQuaColorHSV(i.GetQua());
            name.text = i.GetName();
            name.color = _ColorConfig.GetQuaColor(i.GetQua());
            num.text = i.GetCountText();

            if(_tempCaptainCorner!=null) _tempCaptainCorner.gameObject.SetActive(item.Id == (int)AwardType.CAPTAIN);
            if (_rareTag != null) _rareTag.gameObject.SetActive(item.Extra == 999);
            if (_alwaysTag != null) _alwaysTag.gameObject.SetActive(item.Extra == 10000);
        }

        public void Refresh(P_Item2 item2)
        {
            _item = null;
            _item2 = item2;
            _chipFleet = null;
            ItemForShow i = ItemForShow.Create(_item2.id, _item2.count, _item2.rate);
            icon.sprite = i.GetIcon();
            num.text = i.GetCountText();

            qua.color = _ColorConfig.GetQuaColorHSV(i.GetQua());
            name.text = i.GetName();
            // Gold uses _goldColor and every other entry uses _normalColor, unlike the IItemData
            // overload, which colours names by quality.
            name.color = _item2.id == ItemId.Gold ? _goldColor : _normalColor;


            if (_tempCaptainCorner != null) _tempCaptainCorner.gameObject.SetActive(item2.id == (int)AwardType.CAPTAIN);
            if (_rareTag != null) _rareTag.gameObject.SetActive(item2.Extra == 999);
            // Unlike the IItemData overload, the always tag here depends on rate, not Extra.
            if (_alwaysTag != null) _alwaysTag.gameObject.SetActive(item2.rate == 10000);
        }

        public void Refresh(P_FleetChipInfo fleetChipInfo)
        {
            _item = null;
            _item2 = null;
            _chipFleet = fleetChipInfo;
            icon.sprite = Cfg.FleetChip.GetChipIcon(_chipFleet.chip_id);
            // A count of zero or less is shown as 1; for example, num 0 displays "1".
            num.text = (fleetChipInfo.num > 0 ? fleetChipInfo.num : 1).ToString();
            qua.color = _ColorConfig.GetQuaColorHSV(Cfg.FleetChip.GetQuality(_chipFleet.chip_id));
            name.text = Cfg.FleetChip.GetChipData(_chipFleet.chip_id,false).name;
            name.color = _normalColor;

            // Chips use none of the corner tags, so all three are hidden whatever the row showed
            // before.
            if (_tempCaptainCorner != null) _tempCaptainCorner.gameObject.SetActive(false);
            if (_rareTag != null) _rareTag.gameObject.SetActive(false);
            if (_alwaysTag != null) _alwaysTag.gameObject.SetActive(false);
        }


        /// <summary>
        /// Cuts the text to limitLen characters and appends an ellipsis; for example, limit 4 turns
        /// "ABCDEFG" into "ABCD...". Text that starts with the prefix tested below gets one extra
        /// character of room.
        /// </summary>
        string CutText(string fullText, int limitLen)
        {
            limitLen = fullText.StartsWith("\x07") ? limitLen + 1 : limitLen;
            if (fullText.Length <= limitLen) return fullText;
            var text = fullText.Substring(0, limitLen);
            return string.Format("{0}...", text);
        }
    }

}

/*
 * Runs a dialog that converts captain-equipment materials between adjacent qualities: merging the
 * quality below into the next one up, or resolving the quality above down one step. Opening it
 * derives the five material ids of the item's family, picks a tab, selects the item's own quality
 * and redraws everything. The selected index and the tab together choose the source and target
 * slots. The slider holds the batch count that the done button passes to CaptEquip's merge or
 * resolve call. CaptEquipMatItem draws one quality slot and reports clicks by index.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class _D_CaptEquipMat : Dialog
{
    /// <summary>
    /// Order matters: GetTab maps tab 0 to Merge and tab 1 to Resolve, and the enum's int value is
    /// passed to CanTransform as the mode.
    /// </summary>
    private enum State
    {
        Merge,
        Resolve,
    }
    
    /// <summary>
    /// Selected quality index, 0 to 4, into _itemIds and _mats; -1 means nothing is selected yet
    /// and makes the done button do nothing.
    /// </summary>
    private int _index = -1;
    
    private Image _qua;
    private Image _icon;
    private Text _num;
    private Text _name;
    private Text _need;
    private Text _desc;
    private _TabTextBtns _btns;
    private Sprite _busy;
    private Sprite _free;
    private Transform _midRoot;
    private CaptEquipMatItem[] _mats;
    private Slider _slider;
    private Button _btnReduce1;
    private Button _btnAdd1;
    private Button _btnDone;
    private Text _doneText;
    private RectTransform _chooseFrame;
    private RectTransform _arrow;
    private Text _preNum;
    private Text _laterNum;

    private P_Item _item;
    /// <summary>
    /// Five material ids, where index i holds quality i+1 of the item's family.
    /// </summary>
    private List<int> _itemIds;

    protected override void InitRef()
    {
        _qua = transform.Find<Image>("Main/Icon/Img_qua");
        _icon = transform.Find<Image>("Main/Icon/Img_icon");
        _num = transform.Find<Text>("Main/Icon/Text_count");
        _name = transform.Find<Text>("Main/Text_name");
        _need = transform.Find<Text>("Main/Text_need");
        _desc = transform.Find<Text>("Main/Text_desc");

        _midRoot = transform.Find("Main/Main");
        _busy = _midRoot.Find<Image>("Img_busy").sprite;
        _free = _midRoot.Find<Image>("Img_free").sprite;
        _chooseFrame = _midRoot.Find<RectTransform>("Menu/ChooseFrame");
        _arrow = _midRoot.Find<RectTransform>("Menu/ChooseFrame/Img_arrow");
        _preNum = _midRoot.Find<Text>("Menu/ChooseFrame/Text_from");
        _laterNum = _midRoot.Find<Text>("Menu/ChooseFrame/Text_to");
        _slider = _midRoot.Find<Slider>("UsePart/Slider");
        _btnReduce1 = _midRoot.Find<Button>("UsePart/Btn_reduce");
        _btnAdd1 = _midRoot.Find<Button>("UsePart/Btn_add");
        _btnDone = transform.Find<Button>("Main/Button/Btn_done");
        _doneText = transform.Find<Text>("Main/Button/Btn_done/Text");
    }

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void OnCreate()
    {
        _itemIds = new List<int>(6);
        // Any tab click rebuilds the whole dialog, because the tab changes the source/target pair
        // and the slider default.
        _btns = new _TabTextBtns(_midRoot.Find("Btn_tabs"), _busy, _free, index =>
        {
            Refresh();
        });
        _mats = new CaptEquipMatItem[]
        {
            new CaptEquipMatItem(_midRoot.Find("Menu/Button")),
            new CaptEquipMatItem(_midRoot.Find("Menu/Button (1)")),
            new CaptEquipMatItem(_midRoot.Find("Menu/Button (2)")),
            new CaptEquipMatItem(_midRoot.Find("Menu/Button (3)")),
            new CaptEquipMatItem(_midRoot.Find("Menu/Button (4)"))
        };
        _btns._index = 0;
        _btnDone.onClick.AddListener(() =>
        {
            if (_index == -1)
            {
                return;
            }

            if (GetTab() == State.Merge)
            {
                Uinfo.Instance.CaptEquip.MergeEquipMaterial(GetFromId(), GetToId(), (int)_slider.value);
                return;
            }

            Uinfo.Instance.CaptEquip.ResolveEquipMaterial(GetFromId(), GetToId(), (int)_slider.value);
        });
        EventCenter.Instance.UpdatePlayerItem.AddListener(() =>
        {
            if (IsShowing)
            {
                Refresh();
            }
        });
        // The slider and both step buttons all go through ChangInputNum, which keeps the count at
        // 1 or more.
        _slider.onValueChanged.AddListener(ChangInputNum);
        _btnReduce1.onClick.AddListener(() =>
        {
            ChangInputNum(_slider.value - 1);
        });
        _btnAdd1.onClick.AddListener(() =>
        {
            ChangInputNum(_slider.value + 1);
        });
    }

    public void OnShow(P_Item item)
    {
        _item = item;
        // The ids must exist before GetTabAuto and the refreshes read them. _index is reset so
        // that SetChooseFrameIndex reselects the item's own quality instead of keeping the last
        // one.
        GetMatsById(_item.id);
        _btns.ClickTab(GetTabAuto());
        _index = -1;
        SetChooseFrameIndex();
        Refresh();
    }

    public void OnShow(int itemId)
    {
        // Wraps the id with the bag count read now, then follows the same steps as the P_Item
        // overload.
        long count = Singleton<BagInfo>.Instance.GetItemCount(itemId);
        _item = new P_Item()
        {
            id = itemId,
            count = (int)count,
        };
        GetMatsById(_item.id);
        _btns.ClickTab(GetTabAuto());
        _index = -1;
        SetChooseFrameIndex();
        Refresh();
    }

    /// <summary>
    /// Quality 1 gets the resolve tab and quality 5 the merge tab, since merge can only target
    /// index 1 or higher and resolve only index 3 or lower. Otherwise the merge tab is chosen if
    /// one unit from the quality below can become this item, then resolve if one unit from the
    /// quality above can, with merge as the fallback.
    /// </summary>
    private int GetTabAuto()
    {
        int nowQua = Cfg.Item.GetItemQua(_item.id);
        if (nowQua == 1)
        {
            return 1;
        }

        if (nowQua == 5)
        {
            return 0;
        }

        int id = GetMatQuaId(_item.id, nowQua - 1);
        if (Singleton<CaptEquipInfo>.Instance.CanTransform(id, _item.id, 0, 1))
        {
            return 0;
        }

        id = GetMatQuaId(_item.id, nowQua + 1);
        if (Singleton<CaptEquipInfo>.Instance.CanTransform(id, _item.id, 1, 1))
        {
            return 1;
        }

        return 0;
    }

    private void Refresh()
    {
        RefreshTop();
        RefreshSider();
        RefreshMid();
        RefreshChooseFrame();
        RefreshBtns();
    }

    /// <summary>
    /// Centres the frame between the source and target slots. _laterNum always shows the
    /// higher-quality item and _preNum the lower one, so in resolve the minus and plus sides swap
    /// and the arrow turns 180 degrees. E.g. merging with slider 3, need 4 and reward 1 shows the
    /// source count with -12 and the target count with +3.
    /// </summary>
    private void RefreshChooseFrame()
    {
        var position=(_mats[GetFromIndex()].transform.localPosition+_mats[GetToIndex()].transform.localPosition)/2;
        _chooseFrame.localPosition = new Vector3(position.x, _chooseFrame.localPosition.y);
        int inputNum = (int)_slider.value;
        if (GetTab() == State.Merge)
        {
            _arrow.localEulerAngles = Vector3.zero;
            long fromNum = Singleton<BagInfo>.Instance.GetItemCount(GetFromId());
            _preNum.text =
                string.Format("{0} <Color=#ff3333ff>-{1}</Color>", fromNum,
                    inputNum * Cfg.CaptEquip.GetNeedCount(GetFromId(), GetToId()));
            long toNum = Singleton<BagInfo>.Instance.GetItemCount(GetToId());
            _laterNum.text =
                string.Format("{0} <Color=#00ff00ff>+{1}</Color>", toNum,
                    inputNum * Cfg.CaptEquip.GetRewardCount(GetFromId(), GetToId()));
        }
        else
        {
            _arrow.localEulerAngles = new Vector3(0, 0, 180);
            long toNum = Singleton<BagInfo>.Instance.GetItemCount(GetFromId());
            _laterNum.text =
                string.Format("{0} <Color=#ff3333ff>-{1}</Color>", toNum,
                    inputNum * Cfg.CaptEquip.GetNeedCount(GetFromId(), GetToId()));
            long fromNum = Singleton<BagInfo>.Instance.GetItemCount(GetToId());
            _preNum.text =
                string.Format("{0} <Color=#00ff00ff>+{1}</Color>", fromNum,
                    inputNum * Cfg.CaptEquip.GetRewardCount(GetFromId(), GetToId()));
        }
    }

    /// <summary>
    /// Fills only an unset index, from the item's quality: quality 3 gives index 2.
    /// </summary>
    private void SetChooseFrameIndex()
    {
        if (_index == -1)
        {
            _index = QuaToIndex(Cfg.Item.GetItemQua(_item.id));
        }
    }

    /// <summary>
    /// The button is enabled only when CanTransform accepts the current slider count; the label
    /// then names the active tab's action.
    /// </summary>
    private void RefreshBtns()
    {
        if (!IsIndexCanResolve())
        {
            _btnDone.interactable = false;
            _doneText.text = Lang.Get("材料不足");
            _doneText.color = new Color(1, 1, 1, 0.5f);
        }
        else
        {
            _btnDone.interactable = true;
            _doneText.text = GetTab() == State.Merge ? Lang.Get("合成") : Lang.Get("分解");
            _doneText.color = Color.white;
        }
    }

    /// <summary>
    /// Rebinds each slot. A slot click updates only the parts that depend on the selection and
    /// leaves the top panel and slots as drawn.
    /// </summary>
    private void RefreshMid()
    {
        int count = _itemIds.Count;
        for (int i = 0; i < count; i++)
        {
            _mats[i].Refresh(_itemIds[i], i, (index) => //选择品质
            {
                _index = index;
                RefreshSider();
                RefreshChooseFrame();
                RefreshBtns();
            });
        }
    }

    private bool IsIndexCanResolve()
    {
        int inputNum = (int)_slider.value;
        return Singleton<CaptEquipInfo>.Instance.CanTransform(GetFromId(), GetToId(), (int)GetTab(), inputNum);
    }

    /// <summary>
    /// The maximum is the number of whole batches the source stock covers: 17 units with needCount
    /// 4 gives 4, and 0 units still allow 1. Merge starts at the maximum and resolve at 1. A
    /// changed value raises onValueChanged, which reaches ChangInputNum.
    /// </summary>
    private void RefreshSider()
    {
        int fromId = GetFromId();
        int toId = GetToId();
        int needCount = Cfg.CaptEquip.GetNeedCount(fromId, toId);
        int count = (int)(Singleton<BagInfo>.Instance.GetItemCount(fromId) / needCount);
        _slider.minValue = 0;
        _slider.maxValue = Mathf.Max(1, count);
        if (GetTab() == State.Merge)
        {
            _slider.value = _slider.maxValue;
        }
        else
        {
            _slider.value = 1;
        }
    }

    /// <summary>
    /// Truncates to a whole count of at least 1; the Slider clamps the value to maxValue, so the +1
    /// button stops there.
    /// </summary>
    private void ChangInputNum(float arg0)
    {
        _slider.value = (int)Mathf.Max(1, arg0);
        RefreshChooseFrame();
    }

    private void RefreshTop()
    {
        if (_item.id == 400)
        {
            return;
        }

        var item = ItemForShow.Create(_item.id, _item.count);
        _name.text = item.GetName();
        _name.color = _ColorConfig.GetQuaColor(item.GetQua());
        _qua.color = _ColorConfig.GetQuaColorHSV(item.GetQua());
        _icon.sprite = item.GetIcon();
        long count = Uinfo.Instance.Bag.GetItemCount(_item.id);
        _num.text = GLobal.NumFormat(count);
        // The owned count turns green when it covers _item.count and red otherwise; the text reads
        // required/owned.
        string color = count >= _item.count ? "#00ff00ff" : "#ff0000ff";
        _need.text = string.Format("{0}/<Color={2}>{1}</Color>", GLobal.NumFormat(_item.count), GLobal.NumFormat(count),
            color);
        _desc.text = item.GetDesc();
    }

    private void GetMatsById(int id)
    {
        _itemIds.Clear();
        for (int qua = 1; qua <= 5; qua++)
        {
            int matId = GetMatQuaId(id, qua);
            _itemIds.Add(matId);
        }
    }

    private int GetMatQuaId(int id, int qua)
    {
        if (qua < 1 || qua > 5)
        {
            throw new Exception("capt equip mat have no qua =" + qua);
        }

        // Replaces the last decimal digit with the quality: id 2013 with quality 5 gives 2015.
        return id / 10 * 10 + qua;
    }

    private State GetTab()
    {
        return _btns._index == 0 ? State.Merge : State.Resolve;
    }

    private int IndexToQua(int index)
    {
        return index + 1;
    }

    private int QuaToIndex(int qua)
    {
        if (qua >= 6)
        {
            throw new Exception("capt equip mat should <=5 now=" + qua);
        }

        return qua - 1;
    }

    private int GetFromId()
    {
        return _itemIds[GetFromIndex()];
    }

    private int GetToId()
    {
        return _itemIds[GetToIndex()];
    }

    /// <summary>
    /// Merge treats the selected index as the target and takes the slot below, lifting index 0 to 1
    /// so the pair is 0 to 1. Resolve takes the slot above as the source, lowering index 4 to 3 so
    /// the pair is 4 to 3.
    /// </summary>
    private int GetFromIndex()
    {
        if (GetTab() == State.Merge)
        {
            return Mathf.Max(1, _index) - 1;
        }

        return Mathf.Min(3, _index) + 1;
    }

    /// <summary>
    /// Target side of the pair from GetFromIndex: merge at index 3 gives 2 to 3, and resolve at
    /// index 2 gives 3 to 2.
    /// </summary>
    private int GetToIndex()
    {
        if (GetTab() == State.Merge)
        {
            return Mathf.Max(1, _index);
        }

        return Mathf.Min(3, _index);
    }
}

/// <summary>
/// The single click listener added in the constructor reads _ac and _index at click time, so
/// repeated Refresh calls replace the callback instead of stacking listeners.
/// </summary>
public class CaptEquipMatItem : BindTransform
{
    private Button _btn;
    private GameObject _choose;
    private Image _icon;
    private Image _qua;
    private Text _num;
    private GameObject _mask;
    private GameObject _free;
    private GameObject _busy;
    private Action<int> _ac;
    private int _index;

    public CaptEquipMatItem(Transform trans) : base(trans)
    {
        _free = transform.Find("free").gameObject;
        _busy = transform.Find("busy").gameObject;
        _choose = transform.Find("busy/Img_choose").gameObject;
        _mask = transform.Find("busy/Img_mask").gameObject;
        _icon = transform.Find<Image>("busy/Img_icon");
        _qua = transform.Find<Image>("busy/Img_qua");
        _num = transform.Find<Text>("busy/Text_num");
        _btn = transform.GetComponent<Button>();
        _btn.onClick.AddListener(() =>
        {
            _ac?.Invoke(_index);
        });
    }

    /// <summary>
    /// Puts the slot in its filled state with the id's icon, quality colour and owned count, and
    /// hides the choose and mask images.
    /// </summary>
    public void Refresh(int id, int index, Action<int> ac)
    {
        _index = index;
        _ac = ac;
        _choose.SetActive(false);
        _free.SetActive(false);
        _busy.SetActive(true);
        long count = Uinfo.Instance.Bag.GetItemCount(id);
        _icon.sprite = Cfg.Item.GetItemIcon(id);
        _qua.color = _ColorConfig.GetQuaColorHSV(Cfg.Item.GetItemQua(id));
        _num.text = GLobal.NumFormat(count);
        _mask.SetActive(false);
    }
}

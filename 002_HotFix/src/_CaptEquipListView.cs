/*
 * Builds the right-hand equipment list for one suit type. It also defines the row and
 * description-line items it uses. _CaptEquipListView clears and refills its ListView with the
 * suit's entries sorted by slot, giving each row the factory's produce team. Each _CaptEquipItem
 * renders its config entry, state tag, red point and description lines, then sets its own height
 * from them. Each CaptDescItem returns its measured height so the row can add it up. Player item
 * updates only redraw red points on existing rows, and only while the factory dialog is showing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class _CaptEquipListView : BindTransform
{
    private ListView _equipList;
    private RectTransform _root;
    private ScrollRect _scroll;
    /// <summary>
    /// Fetched on each OnShow and passed to every row built by Refresh.
    /// </summary>
    private CaptEquipProduceInfo _proInfo;

    public _CaptEquipListView(Transform trans) : base(trans)
    {
        _root = transform.GetComponent<RectTransform>();
        _scroll = transform.GetComponent<ScrollRect>();
        _equipList = ListView.Create<_CaptEquipItem>(_root);

        // Item changes do not rebuild the rows; they only recompute each row's can-make equipment
        // and red point, and only while the factory dialog is open.
        EventCenter.Instance.UpdatePlayerItem.AddListener(() =>
        {
            _D_CaptEquipFactory dialog = DialogManager.GetInstanceOfDialog<_D_CaptEquipFactory>();
            if (dialog != null && dialog.IsShowing)
            {
                RefreshRedPoint();
            }
        });
    }

    public void OnShow(int suitType)
    {
        // A ScrollRect vertical normalized position of 1 is the top, so every suit switch starts
        // scrolled up.
        _scroll.verticalNormalizedPosition = 1;
        _proInfo = (CaptEquipProduceInfo)Uinfo.Instance.Produce.GetProduceTeam(BuildingTypes.CaptEquipFactory);
        Refresh(suitType);
    }


    public void Refresh(int suitType)
    {
        // Rows are rebuilt from scratch, and GetShowListBySuitType's list is sorted in place by
        // slot before rows are added.
        _equipList.Clear();
        List<cfg_commander_equip> ls = Singleton<CaptEquipInfo>.Instance.GetShowListBySuitType(suitType);
        SortOrder(ls);
        for (int i = 0; i < ls.Count; i++)
        {
            _equipList.AddItem<_CaptEquipItem>().Refresh(ls[i], _proInfo);
        }
    }

    private void RefreshRedPoint()
    {
        // Each item can be cast because this ListView is created for _CaptEquipItem and only ever
        // gets items through AddItem<_CaptEquipItem>.
        List<ListItem> ls = _equipList._listItems;
        for (int i = 0; i < ls.Count; i++)
        {
            ((_CaptEquipItem)ls[i]).RefreshRedPoint();
        }
    }

    private List<cfg_commander_equip> SortOrder(List<cfg_commander_equip> list)
    {
        // The comparer sorts ascending by slot: a slot of 3 against 1 returns 2, so slot 1 comes
        // first; List.Sort is not stable for equal slots.
        list.Sort((a, b) => a.slot - b.slot);
        return list;
    }
}

public class _CaptEquipItem : ListItem
{
    private Image _icon;
    private Image _qua;
    private Text _name;
    private Text _desc;
    private Text _needLv;
    private RectTransform _desc2;
    private ListView _descList;
    private Button _btn;
    private GameObject _redPoint;
    private Image _state;
    private Text _note;
    private GameObject _mask;
    private Text _tipText;
    private cfg_commander_equip _data;
    /// <summary>
    /// Set by RefreshRedPoint; when not null, the produce button opens the reform dialog for this
    /// equipment instead of _data.
    /// </summary>
    private cfg_commander_equip _canMakeEquip;
    private Sprite _red;
    private Sprite _green;
    private RectTransform _rect;
    /// <summary>
    /// Holds the sum of description row heights from RefreshDesc, which RefreshSize adds to the row
    /// height.
    /// </summary>
    private float _descHeight;

    public override void OnCreate()
    {
        _rect = transform.GetComponent<RectTransform>();
        _icon = transform.Find<Image>("Icon/Img_icon", true);
        _qua = transform.Find<Image>("Icon/Img_qua", true);
        _red = transform.Find<Image>("red", true).sprite;
        _green = transform.Find<Image>("green", true).sprite;
        _name = transform.Find<Text>("Text_name", true);
        _desc = transform.Find<Text>("Text_desc", true);
        _needLv = transform.Find<Text>("Text_needLv", true);
        _desc2 = transform.Find<RectTransform>("DescRect", true);
        _btn = transform.Find<Button>("Btn_produce", true);
        _redPoint = transform.Find("Btn_produce/RedPoint").gameObject;
        _state = transform.Find<Image>("state", true);
        _note = transform.Find<Text>("state/Text_state", true);
        _tipText = transform.Find<Text>("Text_tip", true);
        _mask = transform.Find("Mask").gameObject;

        _btn.onClick.AddListener(() =>
        {
            if (_canMakeEquip != null)
            {
                DialogManager.Show<_D_CaptEquipReform>().OnShow(_canMakeEquip);
            }
            else
            {
                DialogManager.Show<_D_CaptEquipReform>().OnShow(_data);
            }
        });

        // The first child of DescRect is passed to ListView.Create together with DescRect.
        _descList = ListView.Create<CaptDescItem>(_desc2, _desc2.GetChild(0).gameObject);
    }

    public void Refresh(cfg_commander_equip data, CaptEquipProduceInfo proInfo)
    {
        // Cleared first so a reused row keeps no stale target before RefreshRedPoint looks it up
        // again.
        _canMakeEquip = null;
        _data = data;
        _icon.sprite = Cfg.CaptEquip.GetCaptEquipSprite(data);
        _qua.color = _ColorConfig.GetQuaColorHSV(data.qua);
        _name.text = data.e_name;
        _name.color = _ColorConfig.GetQuaColor(data.qua);
        _desc.text = string.Format("[{0}]", Cfg.CaptEquip.GetCaptEquipSlotName(data.slotType));
        _desc.color = _ColorConfig.GetQuaColor(data.qua);
        _needLv.text = string.Format(Lang.Get("穿戴等级：{0}"), data.need_lv);
        if (Uinfo.Instance.Player.Info.ulevel >= data.need_lv)
        {
            _needLv.color = _ColorConfig.GetQuaColor(2);
        }
        else
        {
            _needLv.color = _ColorConfig.GetQuaColor(5);
        }
        RefreshRedPoint();
        // The order matters: RefreshTag decides whether the tip text is active and RefreshDesc
        // fills _descHeight, and RefreshSize reads both.
        RefreshTag();
        RefreshDesc();
        RefreshSize();
    }

    private void RefreshDesc()
    {
        _descList.Clear();
        _descHeight = 0;
        // Both fields are comma-separated and paired by index. Row backgrounds alternate, starting
        // with the lighter one: row 0 translucent, row 1 white, row 2 translucent.
        string[] descs = _data.desc_list.Split(',');
        string[] values = _data.desc_value.Split(',');
        bool deepBg = false;
        for (int i = 0; i < descs.Length; i++)
        {
            float height = _descList.AddItem<CaptDescItem>().Refresh(descs[i], values[i], deepBg);
            _descHeight += height;
            deepBg = !deepBg;
        }
    }

    private void RefreshSize()
    {
        float h = 0;
        if (_tipText.gameObject.activeSelf)
        {
            h += _tipText.rectTransform.rect.height;
        }
        h += _descHeight;
        // 195 is the fixed base height; for example, a 30-high tip plus three 40-high description
        // lines gives 30 + 120 + 195 = 345.
        h += 195;
        _rect.sizeDelta = new Vector2(_rect.sizeDelta.x, h);
    }

    private void RefreshTag()
    {
        CaptEquipState state = Singleton<CaptEquipInfo>.Instance.GetCaptEquipState(_data);
        switch (state)
        {
            // When a higher quality is already owned or being produced, the state tag, mask, tip
            // and produce button are all hidden.
            case CaptEquipState.HaveHigher:
            case CaptEquipState.ProduceHigher:
                _state.gameObject.SetActive(false);
                _mask.SetActive(false);
                _tipText.gameObject.SetActive(false);
                _btn.gameObject.SetActive(false);
                break;
            case CaptEquipState.Have:
                // The state tag is shown only when the owned entry is worn (index nonzero). The
                // produce button is hidden when this id is already the group's highest-quality id
                // from GetEquipMaxQuaEid.
                P_CaptEquip info = Singleton<CaptEquipInfo>.Instance.GetEquip(_data.id);
                if (info.index != 0)
                {
                    _state.gameObject.SetActive(true);
                    _note.text = Lang.Get("已装备");
                }
                else
                {
                    _state.gameObject.SetActive(false);
                }
                if (Singleton<CaptEquipInfo>.Instance.GetEquipMaxQuaEid(_data.id) == _data.id)
                {
                    _tipText.gameObject.SetActive(false);
                    _btn.gameObject.SetActive(false);
                }
                else
                {
                    _tipText.gameObject.SetActive(false);
                    _btn.gameObject.SetActive(true);
                }
                _mask.SetActive(false);
                _state.sprite = _red;
                break;
            case CaptEquipState.Producing:
                _state.gameObject.SetActive(true);
                _note.text = Lang.Get("打造中");
                _tipText.gameObject.SetActive(false);
                _mask.SetActive(false);
                _btn.gameObject.SetActive(false);
                _state.sprite = _red;
                break;
            // An unowned entry gets the mask, the tip and the produce button. The green state tag
            // appears only when MatEnough reports enough materials.
            case CaptEquipState.NotHave:
                _mask.SetActive(true);
                _tipText.gameObject.SetActive(true);
                _tipText.text = Lang.Get("最高品质属性预览");
                _btn.gameObject.SetActive(true);
                bool matEnough = Singleton<CaptEquipInfo>.Instance.MatEnough(_data);
                if (matEnough)
                {
                    _state.gameObject.SetActive(true);
                    _note.text = Lang.Get("可打造");
                    _state.sprite = _green;
                }
                else
                {
                    _state.gameObject.SetActive(false);
                }
                break;
        }
    }

    public void RefreshRedPoint()
    {
        // The red point is shown exactly when the group has equipment that can be made now, and
        // the same result redirects the produce button.
        _canMakeEquip = Singleton<CaptEquipInfo>.Instance.GetCanMakeEquipInGroup(_data.id);
        _redPoint.SetActive(_canMakeEquip != null);
    }
}

/// <summary>
/// A single description line: it sets the text and background and returns its height to the owning
/// row.
/// </summary>
public class CaptDescItem : ListItem
{
    private Image _bg;
    private Text _desc;
    private Text _value;
    private RectTransform _rect;
    public override void OnCreate()
    {
        _rect = transform.GetComponent<RectTransform>();
        _bg = transform.GetComponent<Image>();
        _desc = transform.Find<Text>("Text_desc", true);
        _value = transform.Find<Text>("Text_value", true);
    }
    public float Refresh(string desc, string value, bool deepBg)
    {
        _desc.text = desc;
        _value.text = value;
        if (deepBg)
        {
            _bg.color = Color.white;
        }
        else
        {
            // Alpha 164/255 is about 0.64, so this is the lighter of the two alternating
            // backgrounds.
            _bg.color = new Color(1, 1, 1, 164f / 255f);
        }
        // The height read here is the rect height right after the text is assigned, and
        // _CaptEquipItem adds these up into _descHeight.
        return _rect.rect.height;
    }
}

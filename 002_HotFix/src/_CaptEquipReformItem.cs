/*
 * Shows one commander equipment config entry: its icon, quality colour and name, and a wear level
 * tinted by whether the player's level meets it. It also shows an owned or in-production tag and a
 * list of description rows built from two comma-separated config fields. The constructor finds its
 * children once and builds the description ListView with the first child of DescRect as the row
 * template.
 */
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// 改造界面，道具
/// </summary>
public class _CaptEquipReformItem : BindTransform
{
    private Image _icon;
    private Image _qua;
    private Text _name;
    private Text _needLv;
    private RectTransform _desc2;
    private ListView _descList;

    private GameObject _state;
    private Text _note;


    public _CaptEquipReformItem(Transform trans) : base(trans)
    {
        _icon = transform.Find<Image>("Icon/Img_icon");
        _qua = transform.Find<Image>("Icon/Img_qua");
        _name = transform.Find<Text>("Text_name");
        _needLv = transform.Find<Text>("Text_needLv");
        _desc2 = transform.Find<RectTransform>("DescRect");

        _state = transform.Find("state").gameObject;
        _note = transform.Find<Text>("state/Text_state");

        _descList = ListView.Create<CaptReformDescItem>(_desc2, _desc2.GetChild(0).gameObject);
    }


    public void Refresh(cfg_commander_equip data)
    {
        _icon.sprite = Cfg.CaptEquip.GetCaptEquipSprite(data);
        _qua.color = _ColorConfig.GetQuaColorHSV(data.qua);

        _name.text = data.e_name;
        _name.color = _ColorConfig.GetQuaColor(data.qua);

        _needLv.text = string.Format(Lang.Get("穿戴等级：{0}"), data.need_lv);
        // Uses quality colour 2 when the player's level reaches need_lv and quality colour 5
        // otherwise.
        if (Uinfo.Instance.Player.Info.ulevel >= data.need_lv)
        {
            _needLv.color = _ColorConfig.GetQuaColor(2);
        }
        else
        {
            _needLv.color = _ColorConfig.GetQuaColor(5);
        }


        RefreshDesc(data);


        //条件判断
        var have = Uinfo.Instance.CaptEquip;
        if (have.GetCaptEquipState(data) == CaptEquipState.Have)
        {
            _state.SetActive(true);
            _note.text = Lang.Get("已拥有");
        }
        else if (have.GetCaptEquipState(data) == CaptEquipState.Producing)
        {
            _state.SetActive(true);
            _note.text = Lang.Get("打造中");
        }
        else
        {
            _state.SetActive(false);
        }
    }

    private void RefreshDesc(cfg_commander_equip data)
    {
        // Clearing first drops the rows from the previous Refresh before the list is rebuilt.
        _descList.Clear();
        // The i-th entry of desc_list pairs with the i-th entry of desc_value, so values needs at
        // least as many entries as descs. deepBg alternates between false and true on each row.
        string[] descs = data.desc_list.Split(',');
        string[] values = data.desc_value.Split(',');
        bool deepBg = false;
        for (int i = 0; i < descs.Length; i++)
        {
            _descList.AddItem<CaptReformDescItem>().Refresh(descs[i], values[i], deepBg);
            deepBg = !deepBg;
        }
    }
}

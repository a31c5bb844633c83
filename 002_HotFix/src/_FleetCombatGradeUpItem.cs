/*
 * Shows one combat system row: icon, two config names, level, experience slider and an inactive
 * tag. Refresh stores the config entry and looks up its live info by id; that info decides the
 * level text, whether the icon button is interactable, whether the tag shows, and whether a click
 * on the row opens the detail dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class _FleetCombatGradeUpItem : ListItem
{
    private Image _icon;
    private JDText _textName;
    private JDText _textType;
    private JDText _textLv;
    private Slider _sliderExp;
    private Button _btnDetail;
    private Button _btnActive;
    private GameObject _objUnActiveTag;
    
    private cfg_autonomous_fleet_intellect _data;
    private P_FleetCombatItem _info;

    public override void OnCreate()
    {
        _icon = transform.Find<Image>("Icon/Icon");
        _textName = transform.Find<JDText>("Name");
        _textType = transform.Find<JDText>("Type");
        _textLv = transform.Find<JDText>("Lv");
        _sliderExp = transform.Find<Slider>("Slider");
        _btnDetail = transform.GetComponent<Button>();
        _btnActive = _icon.transform.GetComponent<Button>();
        _objUnActiveTag = transform.Find<GameObject>("UnActiveTag");

        _btnDetail.onClick.AddListener(() =>
        {
            // Only a system above level zero opens details; before the first Refresh, _info is
            // null and the click does nothing.
            if(_info!=null&&_info.lv>0)
            {
                DialogManager.Show<_D_Top_CombatItemDetail>().OnShow(_data.id);
            }
            
        });
    }
    
    public void Refresh(cfg_autonomous_fleet_intellect data)
    {
        _data = data;
        _info = Singleton<FleetCombatSystemInfo>.Instance.GetCombatInfoByFid(data.id);
        _icon.sprite = Cfg.CombatSystem.GetIcon(data.id);
        _textName.text = data.name1;
        _textType.text = data.name2;
        // Missing info counts as level 0: the row shows "Lv.0", its icon button is disabled and
        // the inactive tag is shown.
        _textLv.text = Lang.Get("Lv.{0}", _info != null ? _info.lv : 0);
        _sliderExp.value = Cfg.CombatSystem.GetExpSliderValue(_info);
        _btnActive.interactable = (_info != null && _info.lv > 0);
        _objUnActiveTag.SetActive(_info==null || _info.lv==0);
    }

    /// <summary>
    /// 获取作战系统Fid，如果数据为空，返回0，调用者需要进行判断处理
    /// </summary>
    public int GetFid()
    {
        if (_data == null)
            return 0;

        return _data.id;
    }
}

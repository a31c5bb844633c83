/*
 * Shows one ship's tech clones: a header with the ship icon on a quality-coloured back, its name
 * tinted by quality and four "+N" bonus totals, above a list of the ship yard's shown clones, each
 * with its state. OnShow stores the ship id and builds everything. Ship quality and equipment
 * events first recompute the shown clones and then rebuild, while a tech clone update rebuilds
 * from the current data. The header totals read the stored _shipid field rather than Refresh's
 * argument, so it must be set before any refresh.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class _D_Top_TechClone : Dialog
{
    private Text _textShipName;
    private Text _textPower;
    private Text _textShield;
    private Text _textHp;
    private Text _textAntiAir;
    private Image _shipIconBack;
    private Image _shipIcon;
    private ListView _list;
    private Button _closeBtn;
    /// <summary>
    /// Ship being shown; set by OnShow and read by every refresh, including the event handlers.
    /// </summary>
    private int _shipid;

    public override DialogDestroyPattern DestroyPattern
    {
        get { return DialogDestroyPattern.Delay; }
    }

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void OnCreate()
    {
        AddEvent(EventCenter.Instance.ShipQuaChanged, RefreshWhenChange);

        AddEvent<int>(EventCenter.Instance.ShipNewEquip, (int i) => RefreshWhenChange());

        AddEvent<int>(EventCenter.Instance.ShipEquipUpdata, (int i) => RefreshWhenChange());

        AddEvent(EventCenter.Instance.TechCloneUpdate, () => Refresh(_shipid));

        _closeBtn.onClick.AddListener(Close);
    }

    private void RefreshWhenChange()
    {
        // Works only while the dialog is shown; RefreshShowTechClone must run before Refresh,
        // which reads the shown clones through GetShowTechClone.
        if (DialogManager.IsDialogShown("_D_Top_TechClone"))
        {
            Uinfo.Instance.ShipYard.RefreshShowTechClone(_shipid);
            Refresh(_shipid);
        }
    }

    public void OnShow(int shipid)
    {
        _shipid = shipid;
        Refresh(shipid);
        // clonelist 多端同时排序时，新旧客户端显示不同步，手动重置滚动位置
        _list.ScrollRect.normalizedPosition = Vector2.one;
    }

    private void Refresh(int shipid)
    {
        // Clearing first keeps repeated refreshes from stacking items; FindShip must find the
        // ship, as info.qua is read without a check.
        _list.Clear();
        P_ShipInfo info = Uinfo.Instance.ShipYard.FindShip(shipid);
        var techClones = Uinfo.Instance.ShipYard.GetShowTechClone(shipid);

        _shipIconBack.color = _ColorConfig.GetQuaColorHSV(info.qua);
        _shipIcon.sprite = Cfg.Ship.GetShipIcon(shipid);
        _textShipName.text = Cfg.Ship.GetShipName(shipid);
        _textShipName.color = _ColorConfig.GetQuaColor(info.qua);

        RefreshTotalAddValues();
        // Items are added in the reverse of the dictionary's value order, each with its state
        // looked up by clone id.
        foreach (var item in techClones.Values.Reverse())
        {
            AddTechCloneItem(item, Singleton<ShipYardInfo>.Instance.GetTechCloneState(item.id));
        }
    }

    private void RefreshTotalAddValues()
    {
        int shipid = _shipid;

        var totalAdds = Uinfo.Instance.ShipYard.GetTechClonesAddValue(shipid);

        // The first line's key and label depend on the ship (its power type and equip type name);
        // the other three keys are fixed.
        string postfix = Uinfo.Instance.ShipYard.FindShip(_shipid).GetEquipTypeName();
        ShipAttributeType type = Uinfo.Instance.ShipYard.FindShip(_shipid).GetShipPowerType();
        string type1 = Lang.Get("士兵载量");
        string type2 = Lang.Get("制空防御");
        string type3 = Lang.Get("激光防御");

        // A missing key shows +0: totals holding only Hp = 120 give "+120" on the Hp line and "+0"
        // on the other three.
        _textPower.text = postfix + ": <Color=#00ff66ff>+" + (totalAdds.ContainsKey(type) ? totalAdds[type] : 0).ToString() + "</Color>";
        _textAntiAir.text = type2 + ": <Color=#00ff66ff>+" + (totalAdds.ContainsKey(ShipAttributeType.AntiAir) ? totalAdds[ShipAttributeType.AntiAir] : 0).ToString() + "</Color>";
        _textHp.text = type1 + ": <Color=#00ff66ff>+" + (totalAdds.ContainsKey(ShipAttributeType.Hp) ? totalAdds[ShipAttributeType.Hp] : 0).ToString() + "</Color>";
        _textShield.text = type3 + ": <Color=#00ff66ff>+" + (totalAdds.ContainsKey(ShipAttributeType.Shield) ? totalAdds[ShipAttributeType.Shield] : 0).ToString() + "</Color>";
    }

    public void AddTechCloneItem(cfg_ship_tech_clone techClone, TechCloneStateType state)
    {
        _list.AddItem<_TechCloneItem>().Init(techClone, state);
    }

    protected override void InitRef()
    {
        _textShipName = transform.FindText("Main/TopInf/Text_Name");
        _textPower = transform.FindText("Main/TopInf/Inf_Text/power");
        _textShield = transform.FindText("Main/TopInf/Inf_Text/shield");
        _textHp = transform.FindText("Main/TopInf/Inf_Text/hp");
        _textAntiAir = transform.FindText("Main/TopInf/Inf_Text/air");
        _shipIconBack = transform.Find<Image>("Main/TopInf/Icon/Back");
        _shipIcon = transform.Find<Image>("Main/TopInf/Icon/Icon");

        _list = ListView.Create<_TechCloneItem>(transform.Find("Main/Main"));
        _closeBtn = transform.Find<Button>("CloseButton");
    }
}

/*
 * A ship-factory tab that previews the ship of the upcoming lucky draw, together with its captain,
 * stats and skill. SetData stores the ship id. Each Select reloads the draw from PreLuckDrawInfo,
 * repaints every label for that ship, hides the action buttons and spawns the animated ship model
 * under the Ship anchor. Unselect destroys the spawned model, so the next Select builds it again.
 */
using UnityEngine;
using UnityEngine.UI;

public class _PreLuckDrawTab : TabViewBase2
{
    private Text _nameText;
    private Text _typeText;
    private Text _pointText;
    private Text _atkrateText;
    private Text _leftText;
    private Image _imgType;
    private Text _propText;
    private Text _descText;
    private Button _goBtn;

    private Transform _skillTrans;
    private _CaptSkillItem _skill;
    private Transform _shipTrans;

    private Button _activeBtn;
    private Button _unActiveBtn;

    private _CaptainStand _captainStand;

    private int _cid;
    private int _skillId;
    private Animator _anim;
    private P_PreLuckDraw _luckdraw;
    /// <summary>
    /// The ship id comes only from SetData; _Refresh reads the draw but does not change this id.
    /// </summary>
    private int _sid;

    public override void Awake()
    {
        base.Awake();
        _nameText = transform.Find<Text>("Inf/TextName", true);
        _typeText = transform.Find<Text>("Inf/TextType", true);
        _pointText = transform.Find<Text>("Inf/TextPoint", true);
        _atkrateText = transform.Find<Text>("Inf/TextAtkRate", true);
        _unActiveBtn = transform.Find<Button>("IconUnActive/Icon", true);
        _leftText = transform.Find<Text>("TimeText", true);
        _imgType = transform.Find<Image>("Inf/Image01", true);
        _propText = transform.Find<Text>("Inf/TextProperty", true);
        _descText = transform.Find<JDText>("Hero/SkillCanvas/Image/TextDesc", true);
        _goBtn = transform.Find<Button>("Button", true);
        _skillTrans = transform.Find("Hero/SkillCanvas/SkillItem_Mid");
        _shipTrans = transform.Find("Ship");
        _activeBtn = transform.Find<Button>("IconActive/Icon", true);

        _captainStand = new _CaptainStand(transform.Find("Hero/ImageCommander"));
        // Clicking the skill marks it selected (1) and opens the tip; closing the tip resets the
        // selection to 0.
        _skill = new _CaptSkillItem(_skillTrans, (cid, sid) =>
        {
            DialogManager.Show<_D_Top_CaptainSkillTip>().Init(() =>
            {
                _skill.SetSelected(0);
            }).ShowMax(cid, sid);
            _skill.SetSelected(1);
        });
    }

    public void SetData(P_PreLuckDraw data)
    {
        // A null draw is ignored and the earlier ship id is kept.
        if (data == null)
        {
            return;
        }
        _luckdraw = data;
        _sid = data.ship_id;
    }

    public override void Select()
    {
        base.Select();
        _Refresh();
    }

    private void _Refresh()
    {
        // The draw is re-read on each Select; with no draw, nothing is repainted and no ship is
        // spawned.
        _luckdraw = PreLuckDrawInfo.Instance.PreLuckDraw;
        if (_luckdraw == null)
        {
            return;
        }
        Refresh();
        // The activate, inactive and go buttons are all hidden because this preview offers no
        // action.
        _activeBtn.transform.parent.gameObject.SetActive(false);
        _unActiveBtn.transform.parent.gameObject.SetActive(false);
        _goBtn.gameObject.SetActive(false);
        ShowShip(_sid);
    }



    public void Refresh()
    {

        string name = Cfg.Ship.GetShipName(_sid);

        _cid = Cfg.CaptainShip.GetCaptainId(_sid);
        _skillId = Cfg.CaptainShip.GetSkillId(_sid);
        string cptainName = Cfg.Captain.GetCaptainName(_cid);

        _captainStand.SetCaptainStand(_cid);
        // The captain art is drawn two sorting orders above the ship-factory canvas, so that
        // dialog must already exist when this runs.
        _captainStand.SetCaptainStandSortingOrder(DialogManager.GetInstanceOfDialog<_D_ShipFactory>().Canvas.sortingOrder + 2);
        P_ShipInfo _shipInfo = Cfg.Ship.ToShipInfo(_sid);


        _nameText.text = string.Format(Lang.Get("<Color={0}>{1}</Color>"), _ColorConfig.GetQuaColorText(_shipInfo.qua), name);
        // Attack interval to one decimal place, for example 2 seconds shows as "2.0".
        _atkrateText.text = string.Format(Lang.Get("<Color={2}>{0}</Color>: {1} 秒"), Lang.Get("攻击间隔"), string.Format("{0:0.0}", Cfg.Ship.GetShipAtkInterval(_shipInfo.ship_id)), "#00ccffff");
        _typeText.text = Cfg.Ship.GetShipTypeNameByType(Cfg.Ship.GetShipType(_sid));
        _imgType.sprite = Cfg.Ship.GetShipTypeNewIcon(Cfg.Ship.GetShipType(_sid));
        _pointText.text = string.Format("<Color=#ff33ffff>" + Lang.Get("{0}: {1}") + "</Color>", Lang.Get("战舰评分"), Cfg.Ship.GetShipScore(_sid));
        int dmg = Uinfo.Instance.ShipYard.GetWeaponDmg(_shipInfo);
        // Four coloured lines: weapon damage from the shipyard, then the shield, anti-aircraft and
        // hp_max values from the ship's config.
        string propStr = string.Format(Lang.Get("<Color={2}>{0}</Color>: {1}"), _shipInfo.GetEquipTypeName(), dmg, "#00ffccff")
             + "\n" + string.Format(Lang.Get("<Color={2}>{0}</Color>: {1}"), Lang.Get("激光防御"), _shipInfo.shield, "#00ffccff")
             + "\n" + string.Format(Lang.Get("<Color={2}>{0}</Color>: {1}"), Lang.Get("制空防御"), _shipInfo.anti_aircraft, "#00ffccff")
             + "\n" + string.Format(Lang.Get("<Color={2}>{0}</Color>: {1}"), Lang.Get("士兵载量"), _shipInfo.hp_max, "#00ffccff");
        _propText.text = propStr;
        _skill.Refresh(_cid, _skillId);
        _descText.text = Lang.Get("舰长{0}即将委托您寻找[原核]，以解锁他的专属战舰{1}，新赛季开始后本委托将会开启", cptainName, name);
        _leftText.text = Lang.Get("新赛季开始后开启委托");
    }

    private void ShowShip(int shipId)
    {
        // No model is created while the tab's object is inactive.
        if (!gameObject.activeSelf)
            return;

        // The model is spawned only once; it stays until DestroyShip clears _anim.
        if (_anim == null)
        {
            var shipObj = GameObject.Instantiate(Cfg.Ship.GetShipAnimPfb(shipId), _shipTrans);
            shipObj.transform.localScale = Vector3.one;
            shipObj.transform.localPosition = Vector3.zero;
            shipObj.SetActive(true);
            _anim = shipObj.GetComponentInChildren<Animator>();
            // Sets the animator's "Active" integer to 2 once the model is spawned.
            _anim.SetInteger("Active", 2);
        }
    }

    public override void Unselect()
    {
        base.Unselect();
        DestroyShip();
    }
    private void DestroyShip()
    {
        // Every child under the ship anchor is removed, and the loop walks from the last index
        // down to 0.
        for (var i = _shipTrans.childCount - 1; i >= 0; i--)
        {
            JDBehaviour.Destroy(_shipTrans.GetChild(i).gameObject);
        }
        _anim = null;
    }
}

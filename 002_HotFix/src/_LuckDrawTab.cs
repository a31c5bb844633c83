/*
 * Shows the Service entrust on a ship-factory tab: it reads the entrust from LuckDrawInfo, fills
 * ship, captain and skill texts from config tables, shows an animated ship model and toggles the
 * activate icons. Awake caches child widgets by path and subscribes to the per-second timer and
 * two EventCenter events, and OnDestroy removes those three subscriptions. Select runs _Refresh,
 * which fills texts, spawns the ship model and sets icon state; Unselect destroys the model.
 * _luckdraw is re-fetched by several methods and shared by the click handlers, the timer and the
 * event callbacks, while _doActive blocks the draw button during the activation animation.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;
using DG.Tweening;


public class _LuckDrawTab : TabViewBase2
{
    Text _nameText;
    Text _typeText;
    Text _pointText;
    Text _atkrateText;
    Image _imgType;
    Text _propText;
    Text _leftText;
    Text _descText;
    Button _goBtn;

    Transform _skillTrans;
    _CaptSkillItem _skill;

    Transform _shipTrans;
    Button _activeBtn;
    Button _unActiveBtn;
    Transform _tipAchor;

    _CaptainStand _captainStand;

    int _cid;
    int _skillId;

    Animator _anim;

    /// <summary>
    /// The delegates are kept in fields so OnDestroy can remove the same instances that Awake
    /// added.
    /// </summary>
    Action _onLuckDrawUpdate;
    Action<int> _onLuckDrawGetItem;


    public override void Awake()
    {
        base.Awake();

        // Child paths are fixed; if a node is missing, Find returns null and GetComponent throws
        // here.
        _nameText = transform.Find("Inf/TextName").GetComponent<Text>();
        _typeText = transform.Find("Inf/TextType").GetComponent<Text>();
        _pointText = transform.Find("Inf/TextPoint").GetComponent<Text>();
        _atkrateText = transform.Find("Inf/TextAtkRate").GetComponent<Text>();
        _unActiveBtn = transform.Find("IconUnActive/Icon").GetComponent<Button>();
        _imgType = transform.Find("Inf/Image01").GetComponent<Image>();

        _propText = transform.Find("Inf/TextProperty").GetComponent<Text>();
        _leftText = transform.Find("TimeText").GetComponent<Text>();
        _descText = transform.Find("Hero/SkillCanvas/Image/TextDesc").GetComponent<Text>();
        _goBtn = transform.Find("Button").GetComponent<Button>();

        _skillTrans = transform.Find("Hero/SkillCanvas/SkillItem_Mid");
        _shipTrans = transform.Find("Ship");
        _activeBtn = transform.Find("IconActive/Icon").GetComponent<Button>();
        
        _tipAchor = transform.Find("IconUnActive/AnchorTip");
        _captainStand = new _CaptainStand(transform.Find("Hero/ImageCommander"));

        _doActive = false;
        // The subscription lasts for the tab's lifetime, so SetTime runs every second even while
        // hidden and checks activeSelf itself.
        TimeManager.Instance.TimePassSecond += SetTime;

        // Clicks are ignored while activation plays. Otherwise LuckDrawInfo refreshes first, and
        // the draw dialog opens only if a Service entrust still exists afterwards.
        _goBtn.onClick.SetListener(() => {
            if (_doActive)
                return;

            AudioManager.Instace.PlaySoundOfNormalBtn();
            Singleton<LuckDrawInfo>.Instance.Refresh(() => {
                if (Singleton<LuckDrawInfo>.Instance.GetEntrustByType(EntrustType.Service) != null)
                    DialogManager.Show<_D_LuckDraw>().OnShow(EntrustType.Service);
            });
        });

        // Clicking the skill opens the max-level tip and marks the skill selected with 1. The
        // callback passed to Init sets it back to 0.
        _skill = new _CaptSkillItem(_skillTrans, (cid, sid) =>
        {
            DialogManager.Show<_D_Top_CaptainSkillTip>().Init(() =>
            {
                _skill.SetSelected(0);
            }).ShowMax(cid, sid);
            _skill.SetSelected(1);
        });

        _unActiveBtn.onClick.SetListener(() => {
            AudioManager.Instace.PlaySoundOfNormalBtn();



            // The tip always shows this one configured item, whatever the entrust's ship is,
            // anchored at _tipAchor.
            cfg_item item = Cfg.Item.GetItemData(70032);

            DialogManager.Show<_D_ItemTip>().OnShow(item.itemid, 1,
                _tipAchor.position, true, null);
        });

        _activeBtn.onClick.SetListener(() =>
        {
            AudioManager.Instace.PlaySoundOfNormalBtn();

            // The entrust is re-fetched at click time. The ship request is sent only when it is
            // active, and its callback starts the activation animation and recomputes icon
            // visibility.
            _luckdraw = Singleton<LuckDrawInfo>.Instance.GetEntrustByType(EntrustType.Service);

            if (_luckdraw.IsActive)
            {
                Singleton<LuckDrawInfo>.Instance.RequestGetShip(_luckdraw.ShipId, ()=> {
                    _doActive = true;
                    DoActiveEffect();

                    RefrshEffect();

                });
            }
        });

        // Refresh only rebuilds texts and captain art; it does not respawn the ship model or
        // change the icons.
        _onLuckDrawUpdate = () => {
            if (gameObject.activeSelf && Singleton<LuckDrawInfo>.Instance.GetEntrustByType(EntrustType.Service) != null)
                Refresh();
        };
        EventCenter.Instance.LuckDrawUpdate.AddListener(_onLuckDrawUpdate);

        // Only item events for this tab's ship refresh the icons. Events that arrive while
        // _luckdraw is not set are ignored.
        _onLuckDrawGetItem = sid => {
            if (_luckdraw == null || sid != _luckdraw.ShipId)
                return;

            if (gameObject.activeSelf)
                RefrshEffect();
        };
        EventCenter.Instance.LuckDrawGetItem.AddListener(_onLuckDrawGetItem);
    }

    public override void Select()
    {
        base.Select();

        // _Refresh sets _luckdraw, so the remind below uses the entrust just fetched; with no
        // Service entrust nothing is recorded.
        _Refresh();

        if (_luckdraw != null)
            Singleton<LuckDrawInfo>.Instance.RecodeRemind(_luckdraw.ShipId);
    }
    
    /// <summary>
    /// The order matters: texts and captain first, then the ship model in the Active or UnActive
    /// pose by ownership (skipped while activation plays so the fade is not overridden), then icon
    /// visibility.
    /// </summary>
    private void _Refresh()
    {
        _luckdraw = Singleton<LuckDrawInfo>.Instance.GetEntrustByType(EntrustType.Service);
        if (_luckdraw == null)
            return;

        Refresh();

        if (!_doActive)
        {
            if (Singleton<ShipYardInfo>.Instance.HasShip(_luckdraw.ShipId))
                ShowShip(_luckdraw.ShipId, ShipActiveState.Active);
            else
                ShowShip(_luckdraw.ShipId, ShipActiveState.UnActive);
        }

        RefrshEffect();
    }

    /// <summary>
    /// Every text is rebuilt from config tables keyed by the entrust's ship id. It returns without
    /// touching the UI when there is no Service entrust.
    /// </summary>
    public void Refresh()
    {
        _luckdraw = Singleton<LuckDrawInfo>.Instance.GetEntrustByType(EntrustType.Service);

        if (_luckdraw == null)
            return;

        int sid = _luckdraw.ShipId;

        string shipName = Cfg.Ship.GetShipName(sid);
        _cid = Cfg.CaptainShip.GetCaptainId(sid);
        _skillId = Cfg.CaptainShip.GetSkillId(sid);
        string cptName = Cfg.Captain.GetCaptainName(_cid);

        _captainStand.SetCaptainStand(_cid, null);
        // The captain art gets a sorting order two above the ship factory dialog's canvas, so it
        // renders on top of it.
        _captainStand.SetCaptainStandSortingOrder(DialogManager.GetInstanceOfDialog<_D_ShipFactory>().Canvas.sortingOrder + 2);

        //战舰信息
        var shipInfo = Cfg.Ship.ToShipInfo(sid);

        _nameText.text = string.Format(Lang.Get("<Color={0}>{1}</Color>"), _ColorConfig.GetQuaColorText(shipInfo.qua), shipName);
        
        // The attack interval is formatted with one decimal, e.g. 2 becomes "2.0".
        _atkrateText.text = string.Format(Lang.Get("<Color={2}>{0}</Color>: {1} 秒"),
            Lang.Get("攻击间隔"), string.Format("{0:0.0}", Cfg.Ship.GetShipAtkInterval(shipInfo.ship_id)), "#00ccffff");
        
        _typeText.text = Cfg.Ship.GetShipTypeNameByType(Cfg.Ship.GetShipType(sid));
        _imgType.sprite = Cfg.Ship.GetShipTypeNewIcon(Cfg.Ship.GetShipType(sid));
        _pointText.text = string.Format("<Color=#ff33ffff>" + Lang.Get("{0}: {1}") + "</Color>", Lang.Get("战舰评分"), Cfg.Ship.GetShipScore(sid));

        var dmg = Uinfo.Instance.ShipYard.GetWeaponDmg(shipInfo);
        var equipName = shipInfo.GetEquipTypeName();

        // There are four coloured lines: weapon damage labelled with the equipment type name, then
        // shield, anti_aircraft and hp_max.
        string atkContent = String.Format(Lang.Get("<Color={2}>{0}</Color>: {1}"), equipName, dmg, "#00ffccff")
            + "\n" + String.Format(Lang.Get("<Color={2}>{0}</Color>: {1}"), Lang.Get("激光防御"), shipInfo.shield, "#00ffccff")
            + "\n" + String.Format(Lang.Get("<Color={2}>{0}</Color>: {1}"), Lang.Get("制空防御"), shipInfo.anti_aircraft, "#00ffccff")
            + "\n" + String.Format(Lang.Get("<Color={2}>{0}</Color>: {1}"), Lang.Get("士兵载量"), shipInfo.hp_max, "#00ffccff");

        _propText.text = atkContent;

        //skill
        _skill.Refresh(_cid, _skillId);

        // SeniorDraw entrusts get the text for an already activated ship, and any other type gets
        // the commission text. Both take the ship and captain names as arguments.
        if (_luckdraw.Type == LuckDrawType.SeniorDraw)
        {
            _descText.text = Lang.Get("你已获得“原核”并成功激活了战舰【{0}】，为了表示对你的感谢，舰长[{1}]将战舰【{0}】的指挥权交给了你，你可以继续夺宝获得战舰碎片提升战舰品质",
                shipName, cptName);
        }
        else
        {
            _descText.text = Lang.Get("舰长{0}的委托\n舰长{0}耗费了数年时间，即将建造成他的的专属战舰{1}，但还缺少战舰的动力核心-[原核]，如果您能帮他找到[原核]，将会得到{1}指挥权",
                cptName, shipName);
        }
    }

    //激活
    bool _doActive;

    /// <summary>
    /// FadeIn plays now, Active follows after 3 seconds, and _doActive clears after 4. The ship id
    /// is captured so the delayed call still uses it if _luckdraw changes meanwhile.
    /// </summary>
    void DoActiveEffect()
    {
        var shipid = _luckdraw.ShipId;
        ShowShip(shipid, ShipActiveState.FadeIn);

        _Scheduler.Instance.PerformWithDelay(3f, () => {
           ShowShip(shipid, ShipActiveState.Active);
        });

        _Scheduler.Instance.PerformWithDelay(4f, () => {
            _doActive = false;
        });
    }
    
    P_Entrust _luckdraw = null;
    /// <summary>
    /// TimeManager calls this once per second; it does nothing while the tab is inactive.
    /// </summary>
    private void SetTime(long ts)
    {
        if (!transform.gameObject.activeSelf)
            return;

        _luckdraw = Singleton<LuckDrawInfo>.Instance.GetEntrustByType(EntrustType.Service);
        if (_luckdraw == null)
            return;

        long sec = _luckdraw.EntrustLeftTime;

        if (_luckdraw.EntrustLeftTime >= 0)
        {
            // Two or more whole days show as days. Anything shorter shows hours:minutes:seconds
            // from the raw seconds, e.g. 90061 is 1 day in the TimeSpan, so it shows as 25:01:01.
            // A negative left time clears the text.
            TimeSpan fs = new TimeSpan(0, 0, (int)(_luckdraw.EntrustLeftTime));

            if (fs.Days >= 2)
            {
                _leftText.text = Lang.Get("委托倒计时 {0}天", fs.Days);
            }
            else
            {
                _leftText.text = Lang.Get("委托倒计时 {0}:{1:D2}:{2:D2}", sec / 3600, (sec % 3600) / 60, sec % 60);
            }
        }
        else 
        { 
            _leftText.text = "";
        }
    }

    /// <summary>
    /// The prefab is spawned only when no animator exists, i.e. first use or after DestroyShip.
    /// Later calls just change the animator state, even for a different id.
    /// </summary>
    private void ShowShip(int shipId, ShipActiveState state)
    {
        if (!gameObject.activeSelf)
            return;

        if (_anim == null)
        {
            var shipPrefab = Cfg.Ship.GetShipAnimPfb(shipId);

            GameObject go = GameObject.Instantiate(shipPrefab, _shipTrans);
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;

            go.SetActive(true);

            _anim = go.GetComponentInChildren<Animator>();
        }

        SetShipAnim(state);
    }

    void SetShipAnim(ShipActiveState State)
    {
        if (_anim == null)
            return;

        // The Animator's "Active" integer parameter takes the enum's numeric value.
        _anim.SetInteger("Active", (int)State);
    }

    public override void Unselect()
    {
        base.Unselect();

        // Destroying the model clears _anim, so the next ShowShip spawns it again. Resetting
        // _doActive unblocks the reopened tab, but delayed calls already scheduled still run.
        DestroyShip();

        _doActive = false;
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        TimeManager.Instance.TimePassSecond -= SetTime;
        EventCenter.Instance.LuckDrawUpdate.RemoveListener(_onLuckDrawUpdate);
        EventCenter.Instance.LuckDrawGetItem.RemoveListener(_onLuckDrawGetItem);
    }

    void DestroyShip()
    {
        // This removes every child of the ship slot, not only the model that ShowShip created.
        for (int i = _shipTrans.childCount - 1; i >= 0; i--)
        {
            Destroy(_shipTrans.GetChild(i).gameObject);
        }

        _anim = null;

    }

    /// <summary>
    /// Once the ship is owned, both icons are hidden. Otherwise the active icon shows for an active
    /// entrust and the inactive icon for any other.
    /// </summary>
    void RefrshEffect()
    {
        if (Singleton<ShipYardInfo>.Instance.HasShip(_luckdraw.ShipId))
        {
            _activeBtn.transform.parent.gameObject.SetActive(false);
            _unActiveBtn.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            if (_luckdraw.IsActive)
            {
                _activeBtn.transform.parent.gameObject.SetActive(true);
                _unActiveBtn.transform.parent.gameObject.SetActive(false);
            }
            else
            {
                _activeBtn.transform.parent.gameObject.SetActive(false);
                _unActiveBtn.transform.parent.gameObject.SetActive(true);
            }
        }
    }
}

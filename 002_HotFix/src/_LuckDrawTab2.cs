/*
 * Shows the Extra entrust tab in one of two modes, chosen by LuckDrawInfo.ExtraEntrustShipList.
 * While that list has candidates, the player pages through them with left and right arrows and
 * confirms one; when it is empty and an Extra entrust exists, the tab shows that entrust's ship
 * and description. Refresh picks the mode: RefreshSelectUI previews the candidate at _indexShip by
 * rebuilding the ship model, and RefreshDrawUI fills the entrust description. Awake caches widgets
 * and subscribes to the second timer and two events, which OnDestroy removes. _luckdraw,
 * _indexShip, _anim and _doActive are shared by the click handlers, the timer and the refresh
 * path.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;
using DG.Tweening;


public class _LuckDrawTab2 : TabViewBase2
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

    Button _leftBtn;
    Button _rightBtn;
    /// <summary>
    /// There are three indicator images. Only as many as there are candidates are shown, and the
    /// one at _indexShip gets _selectspr1.
    /// </summary>
    Image[] _selectImgs;
    _CaptainStand _captainStand;

    /// <summary>
    /// Index into ExtraEntrustShipList; each Select resets it to 0.
    /// </summary>
    int _indexShip = 0;
    Sprite _selectspr1;
    Sprite _selectspr2;
    Button _selectBtn;

    int _cid;
    int _skillId;

    Animator _anim;

    /// <summary>
    /// The delegates are kept in fields so OnDestroy removes the same instances that were added.
    /// </summary>
    Action _onLuckDrawUpdate;
    Action<int> _onLuckDrawGetItem;

    public override void Awake()
    {
        base.Awake();

        _nameText = transform.Find("Inf/TextName").GetComponent<Text>();
        _typeText = transform.Find("Inf/TextType").GetComponent<Text>();
        _pointText = transform.Find("Inf/TextPoint").GetComponent<Text>();
        _atkrateText = transform.Find("Inf/TextAtkRate").GetComponent<Text>();
        _unActiveBtn = transform.Find("IconUnActive/Icon").GetComponent<Button>();
        _imgType = transform.Find("Inf/Image01").GetComponent<Image>();

        _propText = transform.Find("Inf/TextProperty").GetComponent<Text>();
        _leftText = transform.Find("TimeText").GetComponent<Text>();
        _descText = transform.Find("Hero/SkillCanvas/Image/TextDesc").GetComponent<Text>();

        _skillTrans = transform.Find("Hero/SkillCanvas/SkillItem_Mid");
        _shipTrans = transform.Find("Ship");
        _activeBtn = transform.Find("IconActive/Icon").GetComponent<Button>();

        _tipAchor = transform.Find("IconUnActive/AnchorTip");
        _captainStand = new _CaptainStand(transform.Find("Hero/ImageCommander"));

        _doActive = false;

        _goBtn = transform.Find("ButtonDraw").GetComponent<Button>();
        _leftBtn = transform.Find("Hero/SkillCanvas/ButtonLeft").GetComponent<Button>();
        _rightBtn = transform.Find("Hero/SkillCanvas/ButtonRight").GetComponent<Button>();
        // Both indicator sprites are loaded once here and reused on every page change.
        _selectspr1 = JDResources.Load<Sprite>("Button/btn_217");
        _selectspr2 = JDResources.Load<Sprite>("Button/btn_216");
        _selectBtn = transform.Find("ButtonSelect").GetComponent<Button>();
        _selectImgs = new Image[]
        {transform.Find("Hero/SkillCanvas/Icon/select0").GetComponent<Image>(),
        transform.Find("Hero/SkillCanvas/Icon/select1").GetComponent<Image>(),
        transform.Find("Hero/SkillCanvas/Icon/select2").GetComponent<Image>()
        };

        TimeManager.Instance.TimePassSecond += SetTime;

        // Same guard as the Service tab, but both the check and the dialog use the Extra entrust
        // type.
        _goBtn.onClick.SetListener(() => {
            if (_doActive)
                return;

            AudioManager.Instace.PlaySoundOfNormalBtn();
            Singleton<LuckDrawInfo>.Instance.Refresh(() => {
                if (Singleton<LuckDrawInfo>.Instance.GetEntrustByType(EntrustType.Extra) != null)
                    DialogManager.Show<_D_LuckDraw>().OnShow(EntrustType.Extra);
            });
        });

        _skill = new _CaptSkillItem(_skillTrans, (cid, sid) =>
        {
            DialogManager.Show<_D_Top_CaptainSkillTip>().Init(() =>
            {
                _skill.SetSelected(0);
            }).ShowMax(cid, sid);
            _skill.SetSelected(1);
        });

        // The tip always shows this one configured item, anchored at _tipAchor.
        _unActiveBtn.onClick.SetListener(() => {
            AudioManager.Instace.PlaySoundOfNormalBtn();
            cfg_item item = Cfg.Item.GetItemData(70032);

            DialogManager.Show<_D_ItemTip>().OnShow(item.itemid, 1,
                _tipAchor.position, true, null);
        });

        _activeBtn.onClick.SetListener(() =>
        {
            AudioManager.Instace.PlaySoundOfNormalBtn();
            // Unlike the Service tab, the active flag comes from GetData for the ship, so
            // _luckdraw must already be set by a refresh.
            if (Singleton<LuckDrawInfo>.Instance.GetData(_luckdraw.ShipId).IsActive)
            {
                Singleton<LuckDrawInfo>.Instance.RequestGetShip(_luckdraw.ShipId, () => {
                    _doActive = true;
                    DoActiveEffect();

                    RefrshEffect();

                });
            }
        });

        // The arrows keep _indexShip within 0 to Count-1 and rebuild the preview. For example,
        // with 3 candidates, right at index 2 and left at index 0 both do nothing.
        _leftBtn.onClick.SetListener(() =>
        {
            if (_indexShip == 0)
                return;

            _indexShip = Mathf.Max(_indexShip - 1, 0);

            RefreshSelectUI();

            return;
        });

        _rightBtn.onClick.SetListener(() =>
        {
            if (_indexShip == Singleton<LuckDrawInfo>.Instance.ExtraEntrustShipList.Count - 1)
                return;

            _indexShip = Mathf.Min(_indexShip + 1, Singleton<LuckDrawInfo>.Instance.ExtraEntrustShipList.Count - 1);

            RefreshSelectUI();

            return;
        });

        // The candidate currently shown is sent only when the player answers yes in the alert,
        // which is then closed.
        _selectBtn.onClick.SetListener(() =>
        {
            int shipID = Singleton<LuckDrawInfo>.Instance.ExtraEntrustShipList[_indexShip];
            var alert = Alert.YesNo(Lang.Get("专属战舰选择后本赛季不能更改。是否确认选择{0}开启本赛季额外委托？",Cfg.Ship.GetShipName(shipID)));
            alert.SetYesCallback(() =>
            {
                Singleton<LuckDrawInfo>.Instance.RequestChooseExtraEntrust(shipID);
                alert.Close();
            });
        });

        // Unlike the Service tab, there is no entrust check here, because Refresh also handles the
        // candidate list.
        _onLuckDrawUpdate = () => {
            if (gameObject.activeSelf)
                Refresh();
        };
        EventCenter.Instance.LuckDrawUpdate.AddListener(_onLuckDrawUpdate);

        // _luckdraw is null during candidate selection, so an item event at that point is
        // ignored.
        _onLuckDrawGetItem = sid => {
            if (_luckdraw == null || sid != _luckdraw.ShipId)
                return;

            if (gameObject.activeSelf)
                RefrshEffect();
        };
        EventCenter.Instance.LuckDrawGetItem.AddListener(_onLuckDrawGetItem);
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        TimeManager.Instance.TimePassSecond -= SetTime;
        EventCenter.Instance.LuckDrawUpdate.RemoveListener(_onLuckDrawUpdate);
        EventCenter.Instance.LuckDrawGetItem.RemoveListener(_onLuckDrawGetItem);
    }

    public override void Select()
    {
        base.Select();
        // Each selection of the tab starts again at the first candidate.
        _indexShip = 0;
        _Refresh();
    }

    private void _Refresh()
    {
        _luckdraw = Singleton<LuckDrawInfo>.Instance.GetEntrustByType(EntrustType.Extra);
        // With neither an entrust nor candidates, nothing is refreshed, and the ship slot and
        // icons keep their previous state.
        if (_luckdraw==null && Singleton<LuckDrawInfo>.Instance.ExtraEntrustShipList.Count == 0)
            return;

        Refresh();

        // ConfirmShip acts only when _luckdraw is set. When it is null, RefrshEffect then hides
        // both icons.
        ConfirmShip();

        RefrshEffect();
    }

    public void Refresh()
    {
        // The candidate list takes priority: while it has entries, the select UI is shown even if
        // an Extra entrust exists.
        _luckdraw = Singleton<LuckDrawInfo>.Instance.GetEntrustByType(EntrustType.Extra);
        if (Singleton<LuckDrawInfo>.Instance.ExtraEntrustShipList.Count > 0)
        {
            RefreshSelectUI();
        }
        else if(_luckdraw!=null)
        {
            RefreshDrawUI();
        }
    }

    void RefreshSelectUI()
    {
        // This rebuilds the arrows and indicators, fills the texts for this candidate, and
        // replaces the ship model with it in the Active pose.
        var previewSID = Singleton<LuckDrawInfo>.Instance.ExtraEntrustShipList[_indexShip];
        ShowSelectIcon(true);
        UpdateSelectPage();
        ShowShipInfo(previewSID);
        PreviewSelectShip(Singleton<LuckDrawInfo>.Instance.ExtraEntrustShipList[_indexShip]);
    }

    /// <summary>
    /// The select controls are hidden and the draw button is restored.
    /// </summary>
    void RefreshDrawUI()
    {
        ShowSelectIcon(false);
        _luckdraw = Singleton<LuckDrawInfo>.Instance.GetEntrustByType(EntrustType.Extra);

        int sid = _luckdraw.ShipId;
        ShowShipInfo(sid);


        string shipName = Cfg.Ship.GetShipName(sid);
        // This reads the _cid that ShowShipInfo set just before, so the captain name matches this
        // ship.
        string cptName = Cfg.Captain.GetCaptainName(_cid);

        var extraData = Singleton<LuckDrawInfo>.Instance.GetEntrustByType(EntrustType.Extra);

        if (extraData == null)
            return;

        // ShowShipInfo always hides the description panel, so it is shown again here for draw
        // mode.
        _descText.transform.parent.gameObject.SetActive(true);
        if (extraData.Type == LuckDrawType.SeniorDraw)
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

    /// <summary>
    /// Both modes use this. It sets _cid and _skillId, fills every stat text and the skill, and
    /// finally hides the description panel.
    /// </summary>
    void ShowShipInfo(int shipId)
    {
        string shipName = Cfg.Ship.GetShipName(shipId);
        _cid = Cfg.CaptainShip.GetCaptainId(shipId);
        _skillId = Cfg.CaptainShip.GetSkillId(shipId);
        string cptName = Cfg.Captain.GetCaptainName(_cid);

        _captainStand.SetCaptainStand(_cid, null);
        _captainStand.SetCaptainStandSortingOrder(DialogManager.GetInstanceOfDialog<_D_ShipFactory>().Canvas.sortingOrder + 2);

        //战舰信息
        var shipInfo = Cfg.Ship.ToShipInfo(shipId);

        _nameText.text = string.Format(Lang.Get("<Color={0}>{1}</Color>"), _ColorConfig.GetQuaColorText(shipInfo.qua), shipName);
        
        _atkrateText.text = string.Format(Lang.Get("<Color={2}>{0}</Color>: {1} 秒"),
            Lang.Get("攻击间隔"), string.Format("{0:0.0}", Cfg.Ship.GetShipAtkInterval(shipInfo.ship_id)), "#00ccffff");
        
        _typeText.text = Cfg.Ship.GetShipTypeNameByType(Cfg.Ship.GetShipType(shipId));
        _imgType.sprite = Cfg.Ship.GetShipTypeNewIcon(Cfg.Ship.GetShipType(shipId));
        _pointText.text = string.Format("<Color=#ff33ffff>" + Lang.Get("{0}: {1}") + "</Color>", Lang.Get("战舰评分"), Cfg.Ship.GetShipScore(shipId));
        var dmg = Uinfo.Instance.ShipYard.GetWeaponDmg(shipInfo);
        string atkContent = String.Format(Lang.Get("<Color={2}>{0}</Color>: {1}"), shipInfo.GetEquipTypeName(), dmg, "#00ffccff")
            + "\n" + String.Format(Lang.Get("<Color={2}>{0}</Color>: {1}"), Lang.Get("激光防御"), shipInfo.shield, "#00ffccff")
            + "\n" + String.Format(Lang.Get("<Color={2}>{0}</Color>: {1}"), Lang.Get("制空防御"), shipInfo.anti_aircraft, "#00ffccff")
            + "\n" + String.Format(Lang.Get("<Color={2}>{0}</Color>: {1}"), Lang.Get("士兵载量"), shipInfo.hp_max, "#00ffccff");

        _propText.text = atkContent;

        //skill
        _skill.Refresh(_cid, _skillId);

        _descText.transform.parent.gameObject.SetActive(false);
    }

    void ShowSelectIcon(bool isShow)
    {
        if (isShow)
        {
            // The right arrow shows only below the last index and the left arrow only above 0. For
            // example, with 2 candidates at index 1, only the left arrow shows. The select button
            // replaces the draw button in this mode.
            _rightBtn.gameObject.SetActive(_indexShip < Singleton<LuckDrawInfo>.Instance.ExtraEntrustShipList.Count - 1);
            _leftBtn.gameObject.SetActive(_indexShip > 0);
            for (int i = 0; i < _selectImgs.Length; i++)
            {
                if (i < Singleton<LuckDrawInfo>.Instance.ExtraEntrustShipList.Count)
                {
                    _selectImgs[i].gameObject.SetActive(true);
                }
                else
                {
                    _selectImgs[i].gameObject.SetActive(false);
                }
            }
            _selectBtn.gameObject.SetActive(true);
            _goBtn.gameObject.SetActive(false);
        }
        else
        {
            _leftBtn.gameObject.SetActive(false);
            _rightBtn.gameObject.SetActive(false);
            foreach (var item in _selectImgs)
            {
                item.gameObject.SetActive(false);
            }
            _selectBtn.gameObject.SetActive(false);
            _goBtn.gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// The loop stops at the first indicator beyond the candidate count; ShowSelectIcon has already
    /// hidden those.
    /// </summary>
    void UpdateSelectPage()
    {
        for (int i = 0; i < _selectImgs.Length; i++)
        {
            if (i > Singleton<LuckDrawInfo>.Instance.ExtraEntrustShipList.Count - 1)
                return;

            if (i == _indexShip)
            {
                _selectImgs[i].sprite = _selectspr1;
            }
            else
            {
                _selectImgs[i].sprite = _selectspr2;
            }
        }
    }

    //激活
    bool _doActive;
    int _sid;

    /// <summary>
    /// Same timing as the Service tab: FadeIn now, Active after 3 seconds, _doActive cleared after
    /// 4. ShowShip reuses any existing model, so the captured id is used only when the slot is
    /// empty.
    /// </summary>
    void DoActiveEffect()
    {
        var shipid = _sid;
        ShowShip(shipid, ShipActiveState.FadeIn);

        _Scheduler.Instance.PerformWithDelay(3f, () => {
            ShowShip(shipid, ShipActiveState.Active);
        });

        _Scheduler.Instance.PerformWithDelay(4f, () => {
            _doActive = false;
        });
    }

    P_Entrust _luckdraw = null;
    private void SetTime(long ts)
    {
        if (!transform.gameObject.activeSelf)
            return;
        // While candidates are listed, the countdown text is cleared every second and no entrust
        // is read.
        if (Singleton<LuckDrawInfo>.Instance.ExtraEntrustShipList.Count > 0)
        {
            _leftText.text = "";
            return;
        }
        _luckdraw = Singleton<LuckDrawInfo>.Instance.GetEntrustByType(EntrustType.Extra);
        if (_luckdraw == null)
            return;

        long sec = _luckdraw.EntrustLeftTime;

        if (_luckdraw.EntrustLeftTime >= 0)
        {
            // Two or more whole days show as days, e.g. 172800 shows 2. Shorter times show
            // hours:minutes:seconds, e.g. 3661 gives 1:01:01. A negative left time clears the
            // text.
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
    /// The prefab is spawned only when no animator exists; otherwise only the animator state
    /// changes.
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

    /// <summary>
    /// Destroying first forces ShowShip to spawn the new candidate's prefab instead of reusing the
    /// current animator.
    /// </summary>
    private void PreviewSelectShip(int shipId)
    {
        DestroyShip();
        ShowShip(shipId, ShipActiveState.Active);
    }

    /// <summary>
    /// With an entrust, this records the remind for its ship and, unless activation is playing,
    /// shows the model in the Active or UnActive pose by ownership.
    /// </summary>
    void ConfirmShip()
    {
        if (_luckdraw != null)
        {
            Singleton<LuckDrawInfo>.Instance.RecodeRemind(_luckdraw.ShipId);
            if (!_doActive)
            {
                if (Singleton<ShipYardInfo>.Instance.HasShip(_luckdraw.ShipId))
                    ShowShip(_luckdraw.ShipId, ShipActiveState.Active);
                else
                    ShowShip(_luckdraw.ShipId, ShipActiveState.UnActive);
            }
        }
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

        // The model is destroyed and _anim cleared so the next Select spawns it again. Resetting
        // _doActive unblocks the draw button, but already scheduled delayed calls still run.
        DestroyShip();

        _doActive = false;
    }

    void DestroyShip()
    {
        // This removes every child of the ship slot, including any preview model.
        for (int i = _shipTrans.childCount - 1; i >= 0; i--)
        {
            Destroy(_shipTrans.GetChild(i).gameObject);
        }
        _anim = null;
    }

    void RefrshEffect()
    {
        // Without an Extra entrust both icons are hidden, which is the state when _luckdraw is
        // null.
        if (_luckdraw == null)
        {
            _activeBtn.transform.parent.gameObject.SetActive(false);
            _unActiveBtn.transform.parent.gameObject.SetActive(false);
            return;
        }

        // Once the ship is owned, both icons are hidden. Otherwise the active icon shows for an
        // active entrust and the inactive icon for any other.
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

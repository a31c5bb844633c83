/// <summary>
/// Shows whether the player may become lord of an NPC planet and lets them apply. OnShow clears any
/// earlier state, borrows a world unit to display the planet, and turns on one of three panels
/// based on the election flags or a league match. The lord button runs CallBeLord, which confirms
/// the cost when there is one, then CheckRes, then the BeLord RPC. On success the RPC callback
/// either reloads the castle info back into OnShow or congratulates the player, calls doneCallback
/// and closes. OnClose and each new OnShow reset the panels and timers and return the unit.
/// </summary>
public class _D_Top_BeNpcPlanetLord : Dialog
{
    UnityEngine.UI.Button[] _closeBtns;

    /// <summary>
    /// Panel roots: index 0 is the can-apply panel, 1 the already-joined panel and 2 the
    /// cannot-apply panel. CleanAll hides all three and each Show method turns on one.
    /// </summary>
    UnityEngine.GameObject[] _mods;


    /// <summary>
    /// Set on every OnShow, so a reload through RefreshBySvc clears it to null; it is invoked only
    /// after a successful application outside an election.
    /// </summary>
    System.Action doneCallback;

    UnityEngine.UI.Text[] _planetName;

    UnityEngine.UI.Text[] _resCost;
    UnityEngine.UI.Text[] _playerName;
    UnityEngine.UI.Text[] _playerOffice;

    UnityEngine.UI.Text _txtPlanetName2;

    UnityEngine.Transform _planetAnchor;

    UnityEngine.UI.Button _btnBelord;


    _TextCountTime _txtDisableTime;
    _TextCountTime _txtJoinedTime;


    /// <summary>
    /// Borrowed from _WorldUnit.Get in ShowPlanet. CleanUnit hands it back with SetPlanetInUI_Store
    /// and nulls the field, so a second cleanup does nothing.
    /// </summary>
    _WorldUnit _unit;
    P_WorldUnitInfo _planet;
    P_NpcPlanetParams _planetDetail;

    public override void Close()
    {
        _planetAnchor.gameObject.SetActive(false);
        base.Close();
    }

    protected override void InitRef()
    {
        // Each array size must match its loop count below, because every slot is looked up by name
        // with its index appended.
        _closeBtns = new UnityEngine.UI.Button[3];

        _planetName = new UnityEngine.UI.Text[2];

        _resCost = new UnityEngine.UI.Text[2];
        _playerName = new UnityEngine.UI.Text[5];
        _playerOffice = new UnityEngine.UI.Text[5];

        for (int i = 0; i < 3; i++)
        {
            _closeBtns[i] = cuh.Get<UnityEngine.UI.Button>("_BtnClose" + i);
        }

        for (int i = 0; i < 2; i++)
        {
            _planetName[i] = cuh.Get<UnityEngine.UI.Text>("_planetName" + i);
        }

        for (int i = 0; i < 2; i++)
        {
            _resCost[i] = cuh.Get<UnityEngine.UI.Text>("_resCost" + i);
        }
        for (int i = 0; i < 5; i++)
        {
            _playerName[i] = cuh.Get<UnityEngine.UI.Text>("_playerName" + i);
        }
        for (int i = 0; i < 5; i++)
        {
            _playerOffice[i] = cuh.Get<UnityEngine.UI.Text>("_playerOffice" + i);
        }

        _mods = new UnityEngine.GameObject[3];
        _mods[0] = cuh.Get<UnityEngine.Transform>("BePlanetLord_Enable").gameObject;
        _mods[1] = cuh.Get<UnityEngine.Transform>("BePlanetLord_Join").gameObject;
        _mods[2] = cuh.Get<UnityEngine.Transform>("BePlanetLord_Disable").gameObject;

        _txtPlanetName2 = cuh.Get<UnityEngine.UI.Text>("_txtPlanetName2");
        _planetAnchor = cuh.Get<UnityEngine.Transform>("_planetAnchor");
        _btnBelord = cuh.Get<UnityEngine.UI.Button>("_btnBelord");

        _txtDisableTime = cuh.Get<_TextCountTime>("_txtDisableTime");
        _txtJoinedTime = cuh.Get<_TextCountTime>("_txtJoinedTime");

    }

    public override bool IsFullScreen()
    {
        return false;
    }

    public override bool NeedBlurBackground()
    {
        return true;
    }

    protected override void OnCreate()
    {
        _btnBelord.onClick.AddListener(CallBeLord);
        foreach (var i in _closeBtns)
        {
            i.onClick.AddListener(Close);
        }
    }

    /// <summary>
    /// Resets the dialog to a neutral state before each OnShow and on close, so a reopened dialog
    /// keeps no panel, cost, name or running countdown from the last planet.
    /// </summary>
    void CleanAll()
    {
        CleanUnit();
        foreach (var i in _mods)
        {
            i.SetActive(false);
        }
        foreach (var i in _resCost)
        {
            i.text = "-";
        }
        _txtDisableTime.Pause();
        _txtJoinedTime.Pause();

        for (int i = 0; i < 5; i++)
        {
            _playerName[i].text = "";
            _playerOffice[i].text = "";
        }
    }

    void CleanUnit()
    {
        if (_unit != null)
        {
            _unit.SetPlanetInUI_Store();
            _unit = null;
        }
        _planetAnchor.gameObject.SetActive(false);
    }

    void ShowEnableJoin()
    {
        // An empty rebuildItem means the application is free, so both costs show 0. OnShow also
        // forces this when free rebuilds remain.
        if (string.IsNullOrEmpty(_planetDetail.rebuildItem))
        {
            _resCost[0].text = "0";
            _resCost[1].text = "0";
        }
        else
        {
            // rebuildItem holds "type|count" pairs separated by commas. HeavyHydrogen goes to slot
            // 0 and any other type to slot 1, so a later non-HeavyHydrogen pair overwrites an
            // earlier one.
            var ress = _planetDetail.rebuildItem.Split(',');

            foreach (var res in ress)
            {
                var resArr = res.Split('|');
                var resType = int.Parse(resArr[0]);
                var resNum = int.Parse(resArr[1]);

                int i;
                if (resType == (int)ResType.HeavyHydrogen)
                {
                    i = 0;
                }
                else
                {
                    i = 1;
                }

                // The cost turns red when the player's amount, counted with GetResNumWithWell, is
                // below it.
                if (Uinfo.Instance.Res.GetResNumWithWell((ResType)resType) >= resNum)
                {
                    _resCost[i].text = GLobal.NumFormat(resNum);
                }
                else
                {
                    _resCost[i].text = string.Format("<color=red>{0}</color>", GLobal.NumFormat(resNum));
                }
            }
        }
        _mods[0].SetActive(true);
    }

    /// <summary>
    /// Loads fresh params for the same planet and re-enters OnShow without a callback.
    /// </summary>
    void RefreshBySvc()
    {
        WorldInfo.Inst.GetCastleInfoByPlanetId(_planet.planet_id, data =>
         {
             OnShow(_planet, data);
         });
    }

    void ShowJoined()
    {
        _planetAnchor.gameObject.SetActive(false);
        // Counts down to cqr_ts plus 300 and closes the dialog when it reaches zero.
        _txtJoinedTime.Set(_planetDetail.cqr_ts + 300, Lang.Get("{0} 后确认领主人选"), null, () => { Close(); });
        // Fills one name and office row for each candidate, in list order.
        for (int i = 0; i < _planetDetail.elec_list.Length; i++)
        {
            _playerName[i].text = _planetDetail.elec_list[i].uname;
            _playerOffice[i].text = Cfg.Office.GetOfficeName(_planetDetail.elec_list[i].uoffice_lv);

        }
        _mods[1].SetActive(true);
    }

    void ShowDisableJoin()
    {

        _txtDisableTime.Set(_planetDetail.cqr_ts + 300, Lang.Get("{0} 后可申请领主"), null, () => { Close(); });

        _mods[2].SetActive(true);
    }

    void ShowPlanet()
    {
        // The unit is parented to the anchor with worldPositionStays false, so it takes the
        // anchor's local placement.
        _unit = _WorldUnit.Get(_planet);
        _unit.transform.SetParent(_planetAnchor, false);
        _unit.SetPlanetInUI();
        _planetAnchor.gameObject.SetActive(true);
    }

    public void OnShow(P_WorldUnitInfo planetInfo, P_NpcPlanetParams planetParams, System.Action callback = null)
    {
        doneCallback = callback;
        // Free uses left are the chief rights allowance minus today's free rebuilds. For example,
        // 2 allowed and 1 used gives 1 > 0, so the passed params object has its cost cleared and
        // every later step treats the application as free.
        if (Cfg.ChiefRights.GetFreeRebuildCount(Uinfo.Instance.Player.Info.uchief) - Uinfo.Instance.DailyAction.Info.day_rebulid_castle_free > 0)
        {
            planetParams.rebuildItem = "";
        }

        JDDebug.Dump(planetParams);
        // Runs before the fields are reassigned, so CleanUnit returns the previous planet's unit
        // and not the new one.
        CleanAll();
        _planet = planetInfo;
        _planetDetail = planetParams;
        ShowPlanet();

        foreach (var i in _planetName)
        {
            i.text = planetInfo.planet_name2;
        }

        _txtPlanetName2.text = string.Format(Lang.Get("{0} 领主候选人"), planetInfo.planet_name2);

        // In an election, can_elec and is_me_elec choose between joined, can apply and cannot
        // apply. Outside an election, the player can apply only when cqr_uid equals their
        // league_id; otherwise the dialog closes at once.
        if (_planetDetail.in_elec == 1)
        {
            if (_planetDetail.can_elec == 1)
            {
                if (_planetDetail.is_me_elec == 1)
                {
                    ShowJoined();
                }
                else
                {
                    ShowEnableJoin();
                }
            }
            else
            {
                ShowDisableJoin();
            }
        }
        else
        {
            if (_planetDetail.cqr_uid == Singleton<PlayerInfo>.Instance.Info.league_id)
            {
                // 一种情况，没人插手的，加入了主公联盟，直接就可以成为领主
                ShowEnableJoin();
            }
            else
            {
                Close();
            }
        }
    }

    /// <summary>
    /// Returns true when there is no cost. Only types below 10 are checked; the first one the
    /// player lacks opens the jump confirm for that resource, closes this dialog and returns false.
    /// </summary>
    bool CheckRes()
    {
        if (string.IsNullOrEmpty(_planetDetail.rebuildItem))
        {
            return true;
        }

        var ress = _planetDetail.rebuildItem.Split(',');

        foreach (var res in ress)
        {
            var resArr = res.Split('|');
            var resType = int.Parse(resArr[0]);
            var resNum = int.Parse(resArr[1]);

            if (resType < 10)
            {
                if (Uinfo.Instance.Res.GetResNumWithWell((ResType)resType) < resNum)
                {
                    DialogManager.Show<_D_JumpConfirm>().DoRes((ResType)resType, resNum);
                    Close();
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// A free application is sent at once. A paid one first asks for confirmation with the cost
    /// described, and the resources are checked only after Yes.
    /// </summary>
    void CallBeLord()
    {
        if (string.IsNullOrEmpty(_planetDetail.rebuildItem))
        {
            BeLord();
        }
        else
        {
            var alert = Alert.YesNo(Lang.Get("确定花费{0},担任{1}的领主么？", WorldUtils.ItemStrToDesc(_planetDetail.rebuildItem), _planet.planet_name2,WorldUtils.getLastTime_desc(60*60*240)), null);

            alert.SetYesCallback(() =>
            {
                alert.Close();
                if (CheckRes())
                {
                    BeLord();
                }
            });
        }
    }

    void BeLord()
    {
        // Local state changes only in the success callback. A paid application passes rebuildItem
        // to AddItem, and a free one raises today's free count, so the next OnShow finds fewer
        // free uses.
        Rpc.SendWithTouchBlocking<P_None>("applyCityCastlelan", Json.ToJsonString(_planet.planet_id), (data) =>
            {
                if (!string.IsNullOrEmpty(_planetDetail.rebuildItem))
                {
                    Uinfo.Instance.AddItem(_planetDetail.rebuildItem, false, false);
                }
                else
                {
                    Uinfo.Instance.DailyAction.Info.day_rebulid_castle_free++;
                }

                // During an election the result is shown by reloading the dialog. Otherwise the
                // player is lord at once, so the dialog congratulates, notifies the caller and
                // closes.
                if (_planetDetail.in_elec == 1)
                {
                    RefreshBySvc();
                }
                else
                {
                    Alert.Ok(string.Format(Lang.Get("恭喜您成为{0}的领主"), _planet.planet_name2), null);
                    if (doneCallback != null)
                    {
                        doneCallback();
                    }
                    Close();
                }

            });
    }

    /// <summary>
    /// Base cleanup runs first, then CleanAll returns the unit and pauses both countdowns.
    /// </summary>
    protected override void OnClose()
    {
        base.OnClose();
        CleanAll();
    }
}

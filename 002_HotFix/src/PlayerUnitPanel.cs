/*
 * Adds a call-allies button with its countdown text and a special weapon button to the mini
 * join-battle panel. Load creates them once after the base load. RefreshInfo updates the join
 * button, the summon countdown and the weapon button, then CheckButtons lays out the four buttons
 * in a row counting only active ones. Clicking the planet opens the join dialog only for its
 * owner, its league, the attacking league or a player whose fleet is attacking it.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerUnitPanel : JoinBattleMiniUnitPanel
{
    private Button _acceptCall;

    private _TextCountTime _callTimeCount;

    private P_checkStarDestroyer _specialWeaponInfo;

    private Button _specialWeapon;

    /// <summary>
    /// One slot per button in a fixed order (prison, weapon, join, call); this order sets their
    /// left-to-right placement.
    /// </summary>
    private readonly Button[] _btnList = new Button[4];

    /// <summary>
    /// Positions centre on zero with 7 units between buttons: three active give x -7, 0 and 7; one
    /// gives x 0; y is 6.
    /// </summary>
    private void CheckButtons()
    {
        CheckOneButton(0, _btnPrison);
        CheckOneButton(1, _specialWeapon);
        CheckOneButton(2, _btnJoinBattleMini);
        CheckOneButton(3, _acceptCall);
        SetButtonPosition(_btnList, delegate(int total, int index)
        {
            return new Vector3(-3.5f * (total - 1) + 7f * index, 6f, 0f);
        });
    }

    /// <summary>
    /// Every button passed in must already exist, so CheckButtons depends on all four having been
    /// loaded.
    /// </summary>
    private void CheckOneButton(int index, Button button)
    {
        if (button == null)
        {
            throw new System.ArgumentNullException("button");
        }
        _btnList[index] = (button.gameObject.activeSelf ? button : null);
    }

    public override void Load()
    {
        base.Load();
        AddAcceptCall();
        LoadSpecialWeaponButton();
    }

    private void AddAcceptCall()
    {
        if (_acceptCall == null)
        {
            _acceptCall = GetPlanetUIObj("Button_CallAllies").GetComponent<Button>();
            _acceptCall.transform.localPosition = new Vector3(0f, 8f, 0f);
            _acceptCall.onClick.AddListener(delegate
            {
                if (!Singleton<LeagueInfo>.Instance.IsInLeague())
                {
                    Alert.Ok(Lang.Get("当前功能需先加入联盟方可使用"), null);
                }
                else
                {
                    DialogManager.Show<_D_CallAllies>().OnShow(_planetInfo);
                }
            });
        }
        if (_callTimeCount == null)
        {
            _callTimeCount = GetPlanetUIObj("TextCallTimeCount").GetComponent<_TextCountTime>();
        }
    }

    protected override void OnClick()
    {
        JDDebug.Dump(_planetInfo);
        if (_planetInfo.cqr_uid == User.Uid || Singleton<PlayerInfo>.Instance.IsMyLeague(_planetInfo.league_id) || WorldUtils.CheckAtkLeague(_planetInfo.atk_league, Uinfo.Instance.Player.Info.league_id) || Singleton<WorldFleetInfo>.Instance.CheckIamAttackingThis(_planetInfo.planet_id))
        {
            DialogManager.Show<_D_JoinBattle>().OnShow(_planetInfo);
        }
    }

    public override void RefreshInfo(P_WorldUnitInfo info, PlanetType planetType, PlanetType npcPlanetType)
    {
        base.RefreshInfo(info, planetType, npcPlanetType);
        CheckAttack(_btnJoinBattleMini);
        CheckGroupWarp();
        CheckSpecialWeapon(delegate
        {
            CheckButtons();
        });
        CheckButtons();
    }

    private void CheckGroupWarp()
    {
        // sms_ets is compared as an end timestamp: while it lies ahead the countdown shows, and
        // the accept button also needs sms_count above zero and the planet in the player's league.
        if (_planetInfo.sms_ets > TimeManager.ServerTimestamp)
        {
            _callTimeCount.gameObject.SetActive(true);
            // The countdown itself switches to the end text; nothing else happens when it
            // finishes.
            _callTimeCount.Set(_planetInfo.sms_ets, Lang.Get("召唤") + " {0}", Lang.Get("召唤结束"), delegate
            {
            });
            _acceptCall.gameObject.SetActive(_planetInfo.sms_count > 0 && Singleton<PlayerInfo>.Instance.IsMyLeague(_planetInfo.league_id));
        }
        else
        {
            _callTimeCount.gameObject.SetActive(false);
            _acceptCall.gameObject.SetActive(false);
        }
    }

    private void LoadSpecialWeaponButton()
    {
        if (_specialWeapon == null)
        {
            _specialWeapon = GetPlanetUIObj("Button_SpecialWeapon").GetComponent<Button>();
            _specialWeapon.transform.localPosition = new Vector3(0f, 8f, 0f);
            _specialWeapon.onClick.AddListener(delegate
            {
                // If this planet is the defender, the next target is set to the attacker's castle
                // and its details are fetched to name it in a message worded by whether the player
                // is the defending user; otherwise the defender's castle is used and the wording
                // depends on whether the player is the weapon's user.
                if (_specialWeaponInfo.def_castle_id == _planetInfo.planet_id)
                {
                    WorldTrigger.Inst.SetNextTargetPos(_specialWeaponInfo.atk_castle_id);
                    WorldNetwork.Inst.GetPlanetDetail(_specialWeaponInfo.atk_castle_id, delegate(P_WorldUnitInfo data)
                    {
                        if (data != null)
                        {
                            if (_specialWeaponInfo.def_uid == User.Uid)
                            {
                                MessageManager.Show(string.Format(Lang.Get("击败{0}以避免{1}打击"), data.planet_name2, Cfg.Remains.GetDefaultName(30030)));
                            }
                            else
                            {
                                MessageManager.Show(string.Format(Lang.Get("保护自己的基地直到{1}打击完成"), data.planet_name2, Cfg.Remains.GetDefaultName(30030)));
                            }
                        }
                    });
                }
                else
                {
                    WorldTrigger.Inst.SetNextTargetPos(_specialWeaponInfo.def_castle_id);
                    WorldNetwork.Inst.GetPlanetDetail(_specialWeaponInfo.def_castle_id, delegate(P_WorldUnitInfo data)
                    {
                        if (data != null)
                        {
                            if (_specialWeaponInfo.uid == User.Uid)
                            {
                                MessageManager.Show(string.Format(Lang.Get("倒计时结束后对{0}执行{1}打击"), data.planet_name2, Cfg.Remains.GetDefaultName(30030)));
                            }
                            else
                            {
                                MessageManager.Show(string.Format(Lang.Get("倒计时结束后将遭到{1}打击"), data.planet_name2, Cfg.Remains.GetDefaultName(30030)));
                            }
                        }
                    });
                }
            });
        }
    }

    private void CheckSpecialWeapon(System.Action callback)
    {
        _specialWeapon.gameObject.SetActive(false);
        // The lookup result is stored even when expired or null; the button is shown only while
        // end_ts lies ahead and the defender is this planet.
        P_checkStarDestroyer pData = (_specialWeaponInfo = WorldInfo.Inst.LookupStarDestroyerByDefender(_planetInfo.planet_id));
        if (pData != null && pData.end_ts > TimeManager.ServerTimestamp && pData.def_castle_id == _planetInfo.planet_id)
        {
            _specialWeapon.gameObject.SetActive(true);
            _specialWeapon.image.sprite = JDResources.Load<Sprite>("Button/btn_474");
        }
        // The callback runs whether or not the button was shown.
        callback();
    }
}

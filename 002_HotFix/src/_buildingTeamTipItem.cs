/*
 * Displays one building-team row. Refresh(teamId) stores the id, treats every id except 0 and 2 as
 * a main team, and redraws through UpdateTime. UpdateTime also runs each second and after
 * construction or team-purchase events. A busy team shows its building icon, name, remaining time
 * and progress. Team 2 becomes a purchase prompt while the second team is disabled. SetButton
 * picks one of three speed-up buttons: free, help, or the plain dialog.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;



public class _buildingTeamTipItem : JDBehaviour
{
    private JDText _textTeamName;
    private JDText _textDesc;
    private Button _btnSpeedUp;
    private Button _btnBuy;
    private Image _icon;
    private Slider _slider;
    private Text _timeText;
    private int _teamId;
    private bool _isMainTeam;
    private Sprite _businessSprite;
    private Action _buyCallback;
    private Button _speedUpButton;
    private Text _freeSpeedText;
    private Text _helpSpeedText;
    private bool _isFree;
    private bool _isHelp;
    private Image _freeBtnBg;
    private Image _helpBtnBg;
    private Action<P_BuildingTeamInfo> _onConstructingFinish;
    private Action _onBuyUseConstructTeam;

    public override void Awake()
    {
        _textTeamName = transform.Find<JDText>("Text_name");
        _btnSpeedUp = transform.Find<Button>("Button");
        _icon = transform.Find<Image>("Img_icon");
        _slider = transform.Find<Slider>("Slider");
        _timeText = transform.Find<Text>("Slider/Text");
        _freeSpeedText = transform.Find<Text>("BtnSpeedup/freeText");
        _helpSpeedText = transform.Find<Text>("BtnSpeedup/helpBtnText");
        _speedUpButton = transform.Find<Button>("BtnSpeedup");
        _freeBtnBg = transform.Find<Image>("BtnSpeedup/FreeBg");
        _helpBtnBg = transform.Find<Image>("BtnSpeedup/HelpBg");

        _btnBuy = transform.Find<Button>("BuyButton", false);
        // Both use an extra false argument; _btnBuy is null-checked before its listener is wired
        // below.
        _textDesc = transform.Find<JDText>("DescText", false);

        _businessSprite = JDResources.Load<Sprite>("Item/building_100");

        // Subscribed once in Awake, so the row refreshes every second while its object is active;
        // OnDestroy removes these listeners.
        TimeManager.Instance.TimePassSecond += UpdateTime;

        _onConstructingFinish = (teamInfo) =>
        {
            // With no team assigned yet, finish events are ignored.
            if (_teamId == 0)
            {
                return;
            }
            if (_teamId != 0 && teamInfo.team_id == _teamId)
            {
                Refresh(_teamId);
            }
        };
        EventCenter.Instance.ConstructingFinish.AddListener(_onConstructingFinish);

        _onBuyUseConstructTeam = () =>
        {
            // A non-main row redraws as team 2, so after the purchase the buy prompt gives way to
            // the new team.
            if (!_isMainTeam)
            {
                Refresh(2);
            }
        };
        EventCenter.Instance.BuyUseConstructTeam.AddListener(_onBuyUseConstructTeam);

        _btnSpeedUp.onClick.AddListener(() =>
        {
            P_BuildingTeamInfo btinfo = Singleton<BuildingTeamInfo>.Instance.FindItemByTeamId(_teamId);
            DialogManager.Show<_D_SelectSpeedUp>().OnShowBuilding(btinfo.building_pos, null);
        });

        if (_btnBuy != null)
        {
            _btnBuy.onClick.AddListener(() =>
            {
                DialogManager.Show<_D_BuyProp>().OnShow(PropType.Building);
            });
        }
        _speedUpButton.onClick.AddListener(() =>
        {
            OnClickSpeedUp();
        });
    }

    public override void OnDestroy()
    {
        TimeManager.Instance.TimePassSecond -= UpdateTime;
        EventCenter.Instance.ConstructingFinish.RemoveListener(_onConstructingFinish);
        EventCenter.Instance.BuyUseConstructTeam.RemoveListener(_onBuyUseConstructTeam);
        base.OnDestroy();
    }

    public void Refresh(int teamId)
    {
        _teamId = teamId;
        // Example: ids 1 and 3 are main teams; 2 and 0 both take the second-team branch of
        // UpdateTime.
        _isMainTeam = (_teamId != 0) && (_teamId != 2);

        UpdateTime(0);
    }

    private void UpdateTime(long t)
    {
        // Inactive rows skip the per-second tick, which would otherwise keep redrawing hidden UI.
        if (!gameObject.activeSelf)
        {
            return;
        }
        SetButton();
        if (_isMainTeam)
        {
            P_BuildingTeamInfo btinfo = Singleton<BuildingTeamInfo>.Instance.FindItemByTeamId(_teamId);
            // An idle main team shows no time or progress, as the second team below.
            _slider.gameObject.SetActive(false);
            if (btinfo.used == ProduceState.Busy)
            {
                _icon.sprite = Cfg.Building.GetClearBgBuildingIcon(btinfo.building_type);
                _textTeamName.text = Cfg.Building.GetBuildingName(btinfo.building_pos);
                _timeText.text = GLobal.TimeFormat(btinfo.left_time, true, true);
                _slider.gameObject.SetActive(true);
                // Progress is the done fraction: 30 seconds left of 120 gives 0.75. The text uses
                // left_time while the slider uses GetLeftTime().
                _slider.normalizedValue = 1 - ((float)btinfo.GetLeftTime() / btinfo.total_time);
            }
        }
        else
        {
            _slider.gameObject.SetActive(false);
            // With the second team disabled, the row shows the buy prompt and returns before
            // looking up team info.
            if (!Singleton<BuildingTeamInfo>.Instance.IsSecondTeamEnable())
            {
                _icon.sprite = _businessSprite;
                _textTeamName.text = Lang.Get("商用建造队列");
                _textDesc.text = Lang.Get("购买一个额外的建筑建造队列");
                _textDesc.gameObject.SetActive(true);
                _btnBuy.gameObject.SetActive(true);
                return;
            }
            P_BuildingTeamInfo btinfo = Singleton<BuildingTeamInfo>.Instance.FindItemByTeamId(_teamId);
            _textDesc.gameObject.SetActive(false);
            _btnBuy.gameObject.SetActive(false);
            // An idle team leaves the icon and name as they were, with only the slider hidden.
            if (btinfo.used == ProduceState.Busy)
            {
                _icon.sprite = Cfg.Building.GetClearBgBuildingIcon(btinfo.building_type);
                _textTeamName.text = Cfg.Building.GetBuildingName(btinfo.building_pos);
                _timeText.text = GLobal.TimeFormat(btinfo.left_time, true, true);
                _slider.gameObject.SetActive(true);
                _slider.normalizedValue = 1 - ((float)btinfo.GetLeftTime() / btinfo.total_time);
            }
        }
    }
    private void DealFieldBuilding()
    {
        P_BuildingTeamInfo btinfo = Singleton<BuildingTeamInfo>.Instance.FindItemByTeamId(_teamId);
        if(btinfo != null)
        {
            // Building types 1, 2 and 3 stretch the icon to double height; every other type, or
            // missing info, resets the scale to 1.
            if(btinfo.building_type == 1 ||
                btinfo.building_type == 2 ||
                btinfo.building_type == 3)
            {
                _icon.transform.localScale = new Vector3(1, 2, 1);
                return;
            }
        }
        _icon.transform.localScale = new Vector3(1, 1, 1);
    }

    private void OnClickSpeedUp()
    {
        // Priority matches SetButton: a free speed-up first, then a help request, then the
        // speed-up dialog.
        if (_isFree)
        {
            RequestFreeSpeedUp();
        }
        else if (_isHelp)
        {
            Singleton<StateHelpInfo>.Instance.NeedStateHelp(1, _teamId);
        }
        else
        {
            P_BuildingTeamInfo btinfo = Singleton<BuildingTeamInfo>.Instance.FindItemByTeamId(_teamId);
            DialogManager.Show<_D_SelectSpeedUp>().OnShowBuilding(btinfo.building_pos, null);
        }
    }

    private void RequestFreeSpeedUp()
    {
        P_BuildingTeamInfo btinfo = Singleton<BuildingTeamInfo>.Instance.FindItemByTeamId(_teamId);
        if (btinfo == null)
        {
            return;
        }
        // The request only goes out when the free speed-up time left is exactly 0; otherwise the
        // click does nothing.
        if (btinfo.GetCanFreeVipSpeedUpLeftTime() == 0)
        {
            _BuildingManager.Instance.DoAfterBuildEndEffect(btinfo, () =>
            {
                // The server call waits until DoAfterBuildEndEffect runs its callback. The reply
                // refreshes team data, broadcasts ChangeFreeState and redraws the buttons.
                Uinfo.Instance.Building.BuildSpeedUpVipFree(
                btinfo,
                (List<P_BuildingTeamInfo> data) =>
                {
                    Uinfo.Instance.BuildingTeam.OnRefresh(data);
                    EventCenter.Instance.ChangeFreeState.Broadcast(btinfo);
                    SetButton();
                    Game.Instance.AudioManager.PlaySound(AudioType.SFX, 29);
                });
            });
        }
    }

    private void SetButton()
    {
        P_BuildingTeamInfo btinfo = Singleton<BuildingTeamInfo>.Instance.FindItemByTeamId(_teamId);
        // Without team info, both speed-up buttons hide.
        if(btinfo == null)
        {
            _speedUpButton.gameObject.SetActive(false);
            _btnSpeedUp.gameObject.SetActive(false);
            return;
        }
        _isFree = btinfo.GetCanFreeVipSpeedUpLeftTime() == 0;
        _isHelp = Singleton<StateHelpInfo>.Instance.CanGetStateHelp(btinfo.building_pos, 1);
        _speedUpButton.gameObject.SetActive(_isFree || _isHelp);
        _freeSpeedText.gameObject.SetActive(_isFree);
        _helpSpeedText.gameObject.SetActive(!_isFree && _isHelp);
        _freeBtnBg.gameObject.SetActive(_isFree);
        _helpBtnBg.gameObject.SetActive(!_isFree && _isHelp);
        // Exactly one control is visible: free text and background, or help text and background,
        // or the plain _btnSpeedUp when neither applies.
        _btnSpeedUp.gameObject.SetActive(!_isFree && !_isHelp);

    }
}

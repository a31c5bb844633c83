/*
 * Drives one row of a ship-dispatch list in one of two modes: RefreshSingle shows a single ship
 * with its health bar, and RefreshTeam shows a whole fleet with its summed maximum HP. OnCreate
 * must run first, because both refresh paths use the child references it caches. Each refresh
 * resets selection and the visible widgets, then attaches click handlers. Selecting or cancelling
 * changes the local _isSelected flag, adds or removes the ship id or team id in one of the open
 * _D_DispatchShip dialog's selection collections, and asks that dialog to update its summary text.
 */
using UnityEngine.UI;
using UnityEngine;
using System;
using System.Collections.Generic;

public class DispatchShipItem : ListItem
{
    private Button _btnTip;
    private Button _btnCancel;
    private Button _btnSelect;
    private Button _btnCancelSel;
    private Button _btnBuzy;
    private Button _btnSelectShip;
    private Button _btnSelectShip2;

    private GameObject _objText;
    private GameObject _objNull;
    private GameObject _objShip;
    private GameObject _objShip2;
    private GameObject _objTunnel;
    private GameObject _objTrain;
    private GameObject _objBattle;


    private Text _txtTrainText;
    private Text _txtBattle;

    private Image _imgBg;
    private Image _imgIcon;
    private Image _imgSlider;
    private Text _txtName;
    private Image _imgType;
    private Image _imgSoldier;
    private Slider _sliderSoldiers;

    private Image _imgBg2;
    private Image _imgIcon2;
    private Text _txtName2;
    private Text _txtHp;

    /// <summary>
    /// Selection flag for the current row; both refresh methods clear it, and SetSingleState or
    /// SetState turn it into button visibility.
    /// </summary>
    private bool _isSelected;
    /// <summary>
    /// Ship shown in single mode; the click handlers set in RefreshSingle read its ship_id when
    /// clicked, not when attached.
    /// </summary>
    private P_ShipInfo _info;

    /// <summary>
    /// Quality name colours written on a 0-255 scale and divided by 255 where used, so 204 becomes
    /// about 0.8; index is quality minus one, so a qua of 1 to 9 selects one of the nine entries.
    /// </summary>
    private static Color[] cols2 = new Color[]{
    new Color(204f,204f,204f,255f),
    new Color(0f,204f,255f,255f),
    new Color(0f,255f,0f,255f),
    new Color(255f,204f,0f,255f),
    new Color(255f,51f,51f,255f),
    new Color(204f,51f,255f,255f),
    new Color(0f,255f,255f,255f),
    new Color(255f,153f,0f,255f),
    new Color(0f,102f,255f,255f)
    };

    /// <summary>
    /// Caches every child widget by hierarchy path; the "ship" node is fetched both as a Button and
    /// as a GameObject, and the "ship2" node likewise.
    /// </summary>
    public override void OnCreate()
    {
        _btnTip = transform.Find<Button>("ButtonTips");
        _btnCancel = transform.Find<Button>("ButtonCancel");
        _btnSelect = transform.Find<Button>("ButtonSelect");
        _btnBuzy = transform.Find<Button>("ButtonBuzy");
        _btnSelectShip = transform.Find<Button>("ship");
        _btnSelectShip2 = transform.Find<Button>("ship2");
        _btnCancelSel = transform.Find<Button>("Select");
        _objNull = transform.Find("null").gameObject;
        _objShip = transform.Find("ship").gameObject;
        _objShip2 = transform.Find("ship2").gameObject;
        _objText = transform.Find("Inf").gameObject;
        _objTunnel = transform.Find("Inf/TextTunnel").gameObject;
        _objTrain = transform.Find("Inf/TextTrain").gameObject;
        _objBattle = transform.Find("Inf/TextBattle").gameObject;
        _txtBattle = transform.Find<Text>("Inf/TextBattle");
        _txtTrainText = transform.Find<Text>("Inf/TextTrain");

        _imgBg = transform.Find<Image>("ship/_imgBg");
        _imgIcon = transform.Find<Image>("ship/_iconShip");
        _txtName = transform.Find<Text>("ship/_txtName");
        _imgType = transform.Find<Image>("ship/ImageIcon");
        _imgSoldier = transform.Find<Image>("ship/_sliderSoldiers/_imgSoldier");
        _sliderSoldiers = transform.Find<Slider>("ship/_sliderSoldiers");
        _imgSlider = transform.Find<Image>("ship/_sliderSoldiers/Fill Area/_imgSlider");

        _imgBg2 = transform.Find<Image>("ship2/_imgBg");
        _imgIcon2 = transform.Find<Image>("ship2/_iconShip");
        _txtName2 = transform.Find<Text>("ship2/_txtName");
        _txtHp = transform.Find<Text>("ship2/_txtHp");

        _isSelected = false;
    }

    /// <summary>
    /// Sets up the row for one ship: it shows the ship panel, hides the team panel and the team
    /// buttons, sets the status text from state, fills the ship details, then attaches the detail,
    /// select and deselect handlers.
    /// </summary>
    public void RefreshSingle(int pos, P_ShipInfo info, TunnelShipState state)
    {
        _info = info;
        _isSelected = false;

        _objShip.SetActive(true);
        _objNull.SetActive(false);

        _objShip2.SetActive(false);
        _objText.SetActive(false);
        _btnTip.gameObject.SetActive(false);
        _btnCancel.gameObject.SetActive(false);
        _btnSelect.gameObject.SetActive(false);
        _btnBuzy.gameObject.SetActive(true);
        

        // A null ship shows the empty slot and skips all listener setup; the busy button's old
        // listener is cleared so it cannot read the missing ship.
        if (_info == null)
        {
            _objNull.SetActive(true);
            _objShip.SetActive(false);
            _btnBuzy.onClick.RemoveAllListeners();
            return;
        }

        // Picks which status label is visible: InBattle shows the battle label, Free shows none,
        // and any other state, including InDefense and InMine, shows the training label.
        switch (state)
        {
            case TunnelShipState.InBattle:
                _objText.SetActive(true);
                _objTrain.SetActive(false);
                _objTunnel.SetActive(false);
                _objBattle.SetActive(true);
                
                break;
            case TunnelShipState.Free:
                _objText.SetActive(false);
                _objTrain.SetActive(false);
                _objTunnel.SetActive(false);
                _objBattle.SetActive(false);
                break;
            default:
                _objText.SetActive(true);
                _objTrain.SetActive(true);
                _objTunnel.SetActive(false);
                _objBattle.SetActive(false);
                break;
        }

        // Sets the label text separately; InDefense and InMine both write to the training label,
        // which the default case above made visible.
        switch (state)
        {
            case TunnelShipState.InBattle:
                _txtBattle.text = Lang.Get("战舰上阵中");
                break;
            case TunnelShipState.InDefense:
                _txtTrainText.text = Lang.Get("神盾局上阵中");
                break;
            case TunnelShipState.InMine:
                _txtTrainText.text = Lang.Get("特勤舰队上阵中");
                break;
            default:
                break;
        }

        ShowInfo();
        SetSingleState();

        // The busy button opens the property tip for this ship's id.
        _btnBuzy.onClick.SetListener(() =>
        {
            DialogManager.Show<_D_ShipPropertyTip>().OnShow(_info.ship_id);
        });

        // Deselecting only acts while selected, so a repeat click cannot remove the id twice or
        // refresh the dialog text without a change.
        _btnCancelSel.onClick.SetListener(() =>
        {
            if (_isSelected)
            {
                _isSelected = false;
                SetSingleState();
                DialogManager.GetInstanceOfDialog<_D_DispatchShip>().BaseSel.Remove(_info.ship_id);
                DialogManager.GetInstanceOfDialog<_D_DispatchShip>().SetTop1Text();
            }
        });

        // Clicking the ship panel always plays the click sound, but adds the id to BaseSel only on
        // the first click while unselected.
        _btnSelectShip.onClick.SetListener(() =>
        {
            AudioManager.Instace.PlaySound(AudioType.UISound, 146);
            if (!_isSelected)
            {
                _isSelected = true;
                SetSingleState();
                DialogManager.GetInstanceOfDialog<_D_DispatchShip>().BaseSel.Add(_info.ship_id);
                DialogManager.GetInstanceOfDialog<_D_DispatchShip>().SetTop1Text();
            }
        });
    }

    /// <summary>
    /// In single mode the deselect overlay is the only widget that tracks selection.
    /// </summary>
    private void SetSingleState()
    {
        _btnCancelSel.gameObject.SetActive(_isSelected);
    }

    /// <summary>
    /// 舰队
    /// </summary>
    public void RefreshTeam(int basePos,int teamId, bool up)
    {
        // Sets up the row for a fleet; up chooses whether selections go to Base1Sel (true) or
        // Base2Sel (false).
        _isSelected = false;
        _objShip.SetActive(false);
        _objNull.SetActive(false);

        _objShip2.SetActive(true);
        _objText.SetActive(false);
        _objTrain.SetActive(false);
        _btnBuzy.gameObject.SetActive(true);
        _btnBuzy.onClick.RemoveAllListeners();
        _btnSelectShip2.interactable = true;

        // The team's ships are sorted into a new list, which the tip handler below captures.
        List<P_ShipInfo> ships = ShipYardInfo.Instance.GetShipsByTeam(teamId);
        ships = SortShipTeam(ships); 

        // An empty team shows the null slot and attaches no handlers.
        if (ships == null || ships.Count <= 0)
        {
            _objNull.SetActive(true);
            _objShip2.SetActive(false);
            _btnTip.gameObject.SetActive(false);
            _btnCancel.gameObject.SetActive(false);
            _btnSelect.gameObject.SetActive(false);
            return;
        }

        // SetInfo runs before the tunnel check, so tunnelling teams still show their name, colour
        // and HP.
        SetInfo(teamId);
        // 出海隧道队不让选不展示
        List<int> tunnelTeamIDs = Singleton<TunnelInfo>.Instance.GetTunnelingTeams();
        // Teams that are tunnelling are shown with the tunnel label, with the select and cancel
        // buttons hidden and the ship2 button made non-interactable, and they return before any
        // handler is attached.
        if (tunnelTeamIDs.Contains(teamId))
        {
            _btnCancel.gameObject.SetActive(false);
            _btnSelect.gameObject.SetActive(false);

            _btnSelectShip2.interactable = false;
            _objText.SetActive(true);
            _objTunnel.SetActive(true);
            _objTrain.SetActive(false);
            _objBattle.SetActive(false);
            return;
        }
        SetState();

        // The tip shows the sorted ship list together with the team's custom name.
        _btnTip.onClick.SetListener(() =>
        {
            var tuanName = ShipYardInfo.Instance.GetTeamCustomName(teamId);
            DialogManager.Show<_D_ShipTeamPropertyTip>().OnShow(ships, tuanName);
        });

        // Cancel and the deselect overlay run the same steps: clear the flag, refresh the buttons,
        // remove teamId from the chosen set, and refresh the middle text.
        _btnCancel.onClick.SetListener(()=>
        {
            _isSelected = false;
            SetState();
            if (up)
            {
                DialogManager.GetInstanceOfDialog<_D_DispatchShip>().Base1Sel.Remove(teamId);
            }
            else
            {
                DialogManager.GetInstanceOfDialog<_D_DispatchShip>().Base2Sel.Remove(teamId);
            }

            DialogManager.GetInstanceOfDialog<_D_DispatchShip>().SetMiddleText();
        });

        _btnCancelSel.onClick.SetListener(() =>
        {
            _isSelected = false;
            SetState();
            if (up)
            {
                DialogManager.GetInstanceOfDialog<_D_DispatchShip>().Base1Sel.Remove(teamId);
            }
            else
            {
                DialogManager.GetInstanceOfDialog<_D_DispatchShip>().Base2Sel.Remove(teamId);
            }
            DialogManager.GetInstanceOfDialog<_D_DispatchShip>().SetMiddleText();
        });

        // Unlike single mode, this does not check _isSelected before adding.
        _btnSelect.onClick.SetListener(() =>
        {
            _isSelected = true;
            SetState();
            if (up)
            {
                DialogManager.GetInstanceOfDialog<_D_DispatchShip>().Base1Sel.Add(teamId);
            }
            else
            {
                DialogManager.GetInstanceOfDialog<_D_DispatchShip>().Base2Sel.Add(teamId);
            }
            DialogManager.GetInstanceOfDialog<_D_DispatchShip>().SetMiddleText();
        });

        // Assigns the same event object, so a click on the ship2 panel runs the select handler.
        _btnSelectShip2.onClick = _btnSelect.onClick;
    }

    /// <summary>
    /// Fetches the team again and, in one pass, finds its top ship and sums hp_max; the list must
    /// not be empty because of fleets[0].
    /// </summary>
    private void SetInfo(int teamId)
    {
        var fleets = ShipYardInfo.Instance.GetShipsByTeam(teamId);
        int hp = 0;
        // The top ship has the highest qua, with ties going to the higher type: for qua/type pairs
        // 3/1, 3/2 and 2/5, 3/2 wins.
        var maxQuaShip = fleets[0];
        for (int i = 0; i < fleets.Count; i++)
        {
            if (fleets[i].qua > maxQuaShip.qua)
            {
                maxQuaShip = fleets[i];
            }
            else if (fleets[i].qua == maxQuaShip.qua && fleets[i].type > maxQuaShip.type)
            {
                maxQuaShip = fleets[i];
            }

            hp += fleets[i].hp_max;
        }

        _txtName2.text = Singleton<ShipYardInfo>.Instance.GetTeamCustomName(teamId);
        // The name colour follows the top ship's quality, while the background and icon below also
        // come from that ship.
        _txtName2.color = new Color(cols2[maxQuaShip.qua - 1].r / 255, cols2[maxQuaShip.qua - 1].g / 255,
            cols2[maxQuaShip.qua - 1].b / 255, cols2[maxQuaShip.qua - 1].a / 255);
        _txtHp.text = GLobal.NumFormat(hp);

        _imgBg2.color = _ColorConfig.GetLightQuaColorHSV(maxQuaShip.qua);
        _imgIcon2.sprite = Cfg.Ship.GetShipIcon(maxQuaShip.ship_id);
    }

    /// <summary>
    /// In team mode, selection switches between the cancel and select buttons and turns the
    /// deselect overlay on or off.
    /// </summary>
    private void SetState()
    {
        if (_isSelected)
        {
            _btnCancel.gameObject.SetActive(true);
            _btnSelect.gameObject.SetActive(false);
            _btnCancelSel.gameObject.SetActive(true);
        }
        else
        {
            _btnCancel.gameObject.SetActive(false);
            _btnSelect.gameObject.SetActive(true);
            _btnCancelSel.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Fills the single-ship panel from _info, so it depends on RefreshSingle having set _info to a
    /// non-null value first.
    /// </summary>
    private void ShowInfo()
    {
        // The name reads as "Lv." plus the level, the ship name and the ReformNum entry at index
        // star_lv.
        _txtName.text = Lang.Get("Lv.") + _info.ship_lv + " " + Cfg.Ship.GetShipName(_info.ship_id) + " " +
            Constans.ReformNum[_info.star_lv];
        _imgIcon.sprite = Cfg.Ship.GetShipIcon(_info.ship_id);
        _imgType.gameObject.SetActive(true);
        _imgType.sprite = Cfg.Ship.GetShipTypeNewIcon(Cfg.Ship.GetShipType(_info.ship_id));
        
        // The cast makes this float division: hp 300 of hp_max 1200 gives 0.25 instead of integer
        // 0.
        _sliderSoldiers.value = (float) _info.hp / _info.hp_max;

        _imgBg.color = _ColorConfig.GetLightQuaColorHSV(_info.qua);

        _imgSlider.color = _ColorConfig.GetQuaColor(_info.qua);
        _imgSoldier.color = _ColorConfig.GetQuaColor(_info.qua);

        Color color = new Color(cols2[_info.qua - 1].r / 255, cols2[_info.qua - 1].g / 255,
           cols2[_info.qua - 1].b / 255, cols2[_info.qua - 1].a / 255);
        _txtName.color = color;
    }

    /// <summary>
    /// Copies the team into a new list before sorting, so the list passed in keeps its order.
    /// </summary>
    List<P_ShipInfo> SortShipTeam(List<P_ShipInfo> shipTeam)
    {
        List<P_ShipInfo> InfosArray = new List<P_ShipInfo>();

        for (int i = 0, max = shipTeam.Count; i < max; i++)
        {
            InfosArray.Add(shipTeam[i]);
        }

        // Orders by quality descending, then by ship_id ascending: qua 3 comes before qua 2, and
        // with equal qua, id 101 comes before 205.
        InfosArray.Sort(delegate (P_ShipInfo x, P_ShipInfo y)
        {
            int value = 0;
            if (x.qua != y.qua)
            {
                value = y.qua - x.qua;
            }
            else
            {
                value = x.ship_id - y.ship_id;
            }
            return value;
        });

        return InfosArray;
    }
}

/*
 * Runs a space battle guide screen over the planet view. InitParams must come first: it stores the
 * show and close callbacks and a fresh five-entry board array. OnShow raises the canvas, calls the
 * show callback, resets every fleet, line and ship, turns on AstrUILayer blur and shows the 3D
 * model and battle screen. The close button plays a fade-out sequence, built in Awake, whose
 * completion hides them again, resets and runs the close callback once. Fleets, lines, ships and
 * counters are indexed 0 to 4, and board entry i above 0 names attacker i - 1.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;


public class _SpaceBattleGuide : MonoBehaviour
{
    private int TYPE;

    [SerializeField]
    private Transform _3D_Mod;

    [SerializeField]
    private Material[] _gridMat;

    [SerializeField]
    private GameObject gridS0;
    [SerializeField]
    private GameObject gridV0;
    [SerializeField]
    private GameObject gridW0;

    [SerializeField]
    private GameObject warpClickUI;

    [SerializeField]
    private Transform _uiPage;
    [SerializeField]
    private GameObject _battleScreen;
    [SerializeField]
    private Canvas _dCanvas;
    [SerializeField]
    private Button _btnClose;
    [SerializeField]
    private Image _blackScreen;
    [SerializeField]
    private GameObject _planetShield;

    [SerializeField]
    private GameObject _obj_planetPanel;
    [SerializeField]
    private _SBG_joinPanel _obj_joinPane;

    [SerializeField]
    private GameObject[] _obj_fleets;
    [SerializeField]
    private _FleetLine[] _cs_lines;
    [SerializeField]
    private _SBG_fleetShip[] _cs_ships;

    [SerializeField]
    private GameObject[] _obj_backHomeFleets;
    [SerializeField]
    private _FleetLine[] _cs_lines_backHome;
    [SerializeField]
    private _SBG_fleetShip[] _cs_ships_backHome;

    [SerializeField]
    private GameObject[] _obj_fleets_Grid;
    [SerializeField]
    private _FleetLine[] _cs_lines_Grid;
    [SerializeField]
    private _SBG_fleetShip[] _cs_ships_Grid;

    [SerializeField]
    private _SBG_broadcast _broadcast;

    [SerializeField]
    private GameObject[] _obj_fleets_Enemy;

    [SerializeField]
    private GameObject[] _obj_Grids;
    [SerializeField]
    private GameObject[] _obj_GridsW;
    [SerializeField]
    private GameObject[] _obj_GridsS;
    [SerializeField]
    private GameObject[] _obj_GridsV;

    private Action ShowCallback;
    private Action CloseCallback;

    private int league;
    private string uname;
    private string[] _str_boards;

    private Sequence _inCloseSq;

    private float _displayTime;
    private float _displayTime2;
    private int _stepCount;
    private int _stepCount2;
    private int[] _fleetTime = new int[5];
    private int[] _fleetTime_Enemy = new int[5];
    private string[] _atkPlayers = new string[5];
    private int[] _atkArmies = new int[5];
    private int[] _defArmies = new int[5];

    [SerializeField]
    private GameObject npcPlanet;
    [SerializeField]
    private GameObject playerBase;

    public static float play2Time;
    private float _disP2_cut;

    public void InitParams(Action close, Action show, int league_id, string Name)
    {
        ShowCallback = show;
        CloseCallback = close;
        _str_boards = new string[5];

        league = league_id;
        uname = Name;//从帮会信息跳转时，这里是1，因为clue填的1.
    }

    private void OnClose()
    {
        // With the battle screen up, the close callback waits for the sequence to finish.
        // Otherwise it runs now, and only once, since it is cleared after the call.
        if (_battleScreen.activeSelf)
        {
            _inCloseSq.Play();
        }
        else if (CloseCallback != null)
        {
            CloseCallback();
            CloseCallback = null;
        }

        PlayerPrefs.SetInt(CopyedText.JoinLeague_TextAlpha, 0);
    }

    private void RefreshTexts()
    {
        // TEXT圣殿骑士团
        // TEXT圣殿骑士团即将对据点2:迪达拉发起占领战,xx将会派兵增援,圣殿骑士团将赢得本次战斗
        if (_str_boards[0] != null)
        {
            _broadcast.DoStart(_str_boards[0]);
        }

        // Board entries 1 to 4 feed attackers 0 to 3. A fleet without _PirateAnim takes the board
        // name directly; a pirate fleet takes the pirate name.
        for (int i = 1; i < 5; i++)
        {
            int index = i;
            if (_str_boards[index] != null)
            {
                if (_obj_fleets[index - 1].GetComponent<_PirateAnim>() == null)
                {
                    _atkPlayers[index - 1] = _str_boards[index];
                }
                else
                {
                    AddAtkPlayer(index - 1);
                }
            }
        }
        // Attackers 0 and 1 are always refilled from boards 1 and 2, or from the pirate name, and
        // their armies are set to -1, even when those boards are null.
        AddAtkPlayer(0);
        AddAtkPlayer(1);
    }

    private void Awake()
    {
        _inCloseSq = DOTween.Sequence();
        // Kept alive and paused so it can be rewound and played on every close.
        _inCloseSq.SetAutoKill(false).Pause();

        // SetUpdate(true) runs the fade and slide regardless of Time.timeScale.
        _inCloseSq.Append(_blackScreen.DOFade(1, 0.25f)).SetUpdate(true);
        // Slides the planet panel 256 units right of where it is when played, over 0.3 s alongside
        // the fade.
        _inCloseSq.Join(_obj_planetPanel.transform.DOLocalMove(new Vector3(256, 0, 0), 0.3f).SetRelative()).SetUpdate(true);

        _inCloseSq.OnComplete(delegate ()
        {
            AstrUILayer.ForceBlur(false);

            _3D_Mod.gameObject.SetActive(false);
            _battleScreen.SetActive(false);
            // The close button switches the shield off, then this turns it back on, so it is
            // visible once the fade is done.
            _planetShield.SetActive(true);

            // Drops the canvas from the 12000 set in OnShow to four above
            // _3D_CtrlsLib.PageSortLine.
            _dCanvas.sortingOrder = _3D_CtrlsLib.PageSortLine + 4;

            Reset();

            if (CloseCallback != null)
            {
                CloseCallback();
                CloseCallback = null;
            }
        });

        _btnClose.onClick.RemoveAllListeners();
        _btnClose.onClick.AddListener(() =>
        {
            OnClose();
            RightLayer.Instance.CloseNextFrame();

            _planetShield.SetActive(false);

            PopupDescManager.Instance.ReShow();
        });
    }

    private void Reset()
    {
        _obj_joinPane.Hide();

        // Every array used below must hold at least five entries.
        for (int i = 0; i < 5; i++)
        {
            _obj_fleets[i].SetActive(false);
            // Fleets are tagged backHome here and waitToBack in SetFleet. Both tags must exist in
            // the project's tag list, since assigning an unknown tag throws.
            _obj_fleets[i].tag = "backHome";
            _obj_backHomeFleets[i].SetActive(false);

            _obj_fleets_Grid[i].SetActive(false);

            _obj_fleets_Enemy[i].SetActive(false);
        }

        for (int i = 0; i < 5; i++)
        {
            _cs_lines[i].SetVisible(false);
            // Outgoing ships start 25 units left of the others, all at Constant.CoordStartZ.
            _cs_ships[i].transform.localPosition = new Vector3(-25, 0, Constant.CoordStartZ);

            _cs_lines_backHome[i].SetVisible(false);
            _cs_ships_backHome[i].transform.localPosition = new Vector3(0, 0, Constant.CoordStartZ);

            _cs_lines_Grid[i].SetVisible(false);
            _cs_ships_Grid[i].transform.localPosition = new Vector3(0, 0, Constant.CoordStartZ);
        }

        for (int i = 0; i < 5; i++)
        {
            _fleetTime[i] = 0;
            _fleetTime_Enemy[i] = 0;

            _atkPlayers[i] = "...";
        }

        _displayTime = 0;
        _displayTime2  = 0;
        _stepCount = 0;
        _stepCount2 = 0;

        _disP2_cut = 0f;
    }

    public void OnShow(int type = 1)
    {
        //以后需要区分类型
        TYPE = type;

        _dCanvas.sortingOrder = 12000;

        // Called without a null check, so InitParams with a show callback has to come first.
        ShowCallback();

        Reset();

        AstrUILayer.ForceBlur(true);

        _3D_Mod.gameObject.SetActive(true);
        _battleScreen.SetActive(true);

        // Rewind puts the close sequence back at its start, paused, so OnClose can play it again.
        _inCloseSq.Rewind();
    }

    private void SetFleet(int _index)
    {
        int index = _index;
        var target = _obj_fleets[index];
        target.tag = "waitToBack";

        target.SetActive(true);
        _cs_lines[index].gameObject.SetActive(true);
    }

    private void SetFleetReturn(int _index)
    {
        int index = _index;
        var target = _obj_fleets[index];
        target.SetActive(false);
        _cs_lines[index].gameObject.SetActive(false);

        _cs_ships[index].transform.localPosition = new Vector3(-25, 0, Constant.CoordStartZ);

        _obj_backHomeFleets[index].SetActive(true);
        _cs_lines_backHome[index].gameObject.SetActive(true);

        // After the fleet turns home, opens the planet UI for the current 3D planet's code.
        HisegApi.Get().ToPlanetUI(PlanetController.Instance.PlanetController3D.PlanetData.Code);
    }

    private void AddAtkPlayer(int index)
    {
        // index ranges from 0 to 3, because the name comes from board index + 1.
        _atkArmies[index] = -1;

        bool pirateAnim = _obj_fleets[index].GetComponent<_PirateAnim>() != null;

        if (pirateAnim)
        {
            _atkPlayers[index] = _PlanetAttackManager.PIRATE_UNAME;
        }
        else
        {
            _atkPlayers[index] = _str_boards[index + 1];
        }
    }

    private void Play1()
    {
        _atkArmies[0]   = 12000;
        _atkArmies[1]   = 100000;
    }

    private void HideAllGrid()
    {
        // The bounds come from _obj_Grids, so the W, S and V arrays need at least as many entries.
        for (int i = 0; i < _obj_Grids.Length; i++)
        {
            _obj_GridsW[i].SetActive(false);
            _obj_GridsS[i].SetActive(false);
            _obj_GridsV[i].SetActive(false);
        }
    }

    private void ShowGrid(int x)
    {
        // Accepts 0 to 11, so each grid array needs twelve entries to reach the top index.
        if (x < 0 || x > 11)
            return ;

        _obj_GridsW[x].SetActive(true);
        _obj_GridsS[x].SetActive(true);
        _obj_GridsV[x].SetActive(true);
    }

    private void Play2()
    {
        _str_boards[3] = "院长";
        _atkArmies[2] = 1000;

        // Names attacker 2 and clears attackers 0 and 1, both their boards and their armies.
        _str_boards[1] = null;
       _atkArmies[0] = -1;

       _str_boards[2] = null;
       _atkArmies[1] = -1;
    }

    private void Update()
    {
    }
}

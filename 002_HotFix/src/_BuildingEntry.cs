/*
 * Runs a pop-up panel of action buttons for a selected building: enter, level up and coating.
 * OnShow stores the caller's two callbacks and picks one of five layouts from the building's type,
 * level and coating unlock. It then positions the content by building position. SetMode switches
 * among three child groups of one, two or three buttons and registers the visible buttons with
 * ExposedUI. The panel closes after any button press, on a scene switch or dialog show, and in
 * Update on a press outside UI; Close also clears the level-up effect and resets the rotating
 * effect transforms.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class _BuildingEntry : JDBehaviour, IUpdate
{
    private GameObject _objSingleBtn;
    private GameObject _objDoubleBtn;
    private GameObject _objMultipleBtn;
    /// <summary>
    /// Parent of the three button groups; SetShowAdapt moves and scales it per building.
    /// </summary>
    private RectTransform _transformContent;

    private Button _btnEnter1;
    private Button _btnLvUp1;
    private Button _btnEnter2;
    private Button _btnCoating2;
    private Button _btnLvUp2;
    private Button _btnEnter3;
    private Button _btnCoating3;
    private Button _btnLvUp3;

    /// <summary>
    /// Re-exposes the base gameObject with a public getter and setter.
    /// </summary>
    public GameObject gameObject
    {
        get
        {
            return base.gameObject;
        }

        set
        {
            base.gameObject = value;
        }
    }

    /// <summary>
    /// Callbacks supplied by OnShow; the Enter handler calls this one with argument 0.
    /// </summary>
    private Action<int> _openBuildingView;
    private Action _openLvUpView;

    /// <summary>
    /// Rotating effect children under the Main_01 and Main_02 buttons, whose rotation Close sets
    /// back to zero.
    /// </summary>
    private List<Transform> _listEffectRotation;

    private bool _isActive;
    private int _buildingPos;

    /// <summary>
    /// Last layout set by SetMode, one of the five constants below; AddLvUpEffect and
    /// RemoveLvUpEffect read it to find the level-up button in use.
    /// </summary>
    private int _mode;
    private const int EnterMode = 1;
    private const int LvUpMode = 2;
    private const int LvUpAndEnterMode = 3;
    private const int CoatingAndEnterMode = 4;
    private const int MultipleMode = 5;

    public override void Awake()
    {
        // All lookups here use fixed child paths, so a renamed prefab child makes Find return null
        // and the following call throw.
        _transformContent = transform.Find("Main/Content").GetComponent<RectTransform>();

        _btnEnter1 = transform.FindButton("Main/Content/Main_01/BtnEnter");
        _btnLvUp1 = transform.FindButton("Main/Content/Main_01/BtnLvUp");
        _btnEnter2 = transform.FindButton("Main/Content/Main_02/BtnEnter");
        _btnCoating2 = transform.FindButton("Main/Content/Main_02/BtnCoating");
        _btnLvUp2 = transform.FindButton("Main/Content/Main_02/BtnLvUp");
        _btnEnter3 = transform.FindButton("Main/Content/Main_03/BtnEnter");
        _btnCoating3 = transform.FindButton("Main/Content/Main_03/BtnCoating");
        _btnLvUp3 = transform.FindButton("Main/Content/Main_03/BtnLvUp");

        _objSingleBtn = transform.Find("Main/Content/Main_01").gameObject;
        _objDoubleBtn = transform.Find("Main/Content/Main_02").gameObject;
        _objMultipleBtn = transform.Find("Main/Content/Main_03").gameObject;

        _listEffectRotation = new List<Transform>()
        {
            transform.Find("Main/Content/Main_01/BtnLvUp/BtnLvUp_Rotation"),
            transform.Find("Main/Content/Main_01/BtnEnter/BtnEnter_Rotation"),
            transform.Find("Main/Content/Main_02/BtnLvUp/BtnLvUp_Rotation"),
            transform.Find("Main/Content/Main_02/BtnEnter/BtnEnter_Rotation"),
        };

        // Wired once in Awake, so listeners are not added again on each show.
        SetCallback();
    }

    public void SetCallback()
    {
        // All three groups route to the same three handlers, so only which group is active
        // matters.
        _btnEnter1.onClick.AddListener(OnClickEnter);
        _btnLvUp1.onClick.AddListener(OnClickLvUp);
        _btnEnter2.onClick.AddListener(OnClickEnter);
        _btnCoating2.onClick.AddListener(OnClickCoating);
        _btnLvUp2.onClick.AddListener(OnClickLvUp);
        _btnEnter3.onClick.AddListener(OnClickEnter);
        _btnCoating3.onClick.AddListener(OnClickCoating);
        _btnLvUp3.onClick.AddListener(OnClickLvUp);

        // Any scene switch or dialog show hides the panel; both listeners ignore their arguments.
        EventCenter.Instance.SceneSwitch.AddListener((oldScene, newScene) => { Close(); });

        EventCenter.Instance.DialogShow.AddListener((dialog) => { Close(); });
    }

    private void OnClickLvUp()
    {
        // Invokes the callback stored by the last OnShow, so OnShow must have run before any
        // click.
        _openLvUpView();
        Close();
    }

    private void OnClickEnter()
    {
        _openBuildingView(0);
        Close();
    }

    private void OnClickCoating()
    {
        // Opens the coating dialog directly rather than through a stored callback.
        DialogManager.Show<_D_BaseCoating>().OnShow();
        Close();
    }

    private void SetMode(int mode)
    {
        _mode = mode;
        // Each layout activates exactly one of the three groups, then sets which buttons inside it
        // show. Exposed buttons get index 1 for enter and 0 for level up; coating buttons are
        // never exposed. A value outside 1 to 5 changes nothing.
        switch (mode)
        {
            case EnterMode:
                _objSingleBtn.SetActive(true);
                _objDoubleBtn.SetActive(false);
                _objMultipleBtn.SetActive(false);

                _btnLvUp1.gameObject.SetActive(false);
                _btnEnter1.gameObject.SetActive(true);
                
                ExposedUI.Expose<S_BuildingEntryButton>(new S_BuildingEntryButton(_btnEnter1, _buildingPos, 1));
                break;
            case LvUpMode:
                _objSingleBtn.SetActive(true);
                _objDoubleBtn.SetActive(false);
                _objMultipleBtn.SetActive(false);

                _btnLvUp1.gameObject.SetActive(true);
                _btnEnter1.gameObject.SetActive(false);

                ExposedUI.Expose<S_BuildingEntryButton>(new S_BuildingEntryButton(_btnLvUp1, _buildingPos, 0));
                break;
            case LvUpAndEnterMode:
                _objSingleBtn.SetActive(false);
                _objDoubleBtn.SetActive(true);
                _objMultipleBtn.SetActive(false);

                // Only the level-up and coating pair is toggled in the double group; its enter
                // button keeps whatever state it already has.
                _btnLvUp2.gameObject.SetActive(true);
                _btnCoating2.gameObject.SetActive(false);
                
                ExposedUI.Expose<S_BuildingEntryButton>(new S_BuildingEntryButton(_btnLvUp2, _buildingPos, 0));
                ExposedUI.Expose<S_BuildingEntryButton>(new S_BuildingEntryButton(_btnEnter2, _buildingPos, 1));
                break;
            case CoatingAndEnterMode:
                _objSingleBtn.SetActive(false);
                _objDoubleBtn.SetActive(true);
                _objMultipleBtn.SetActive(false);

                _btnLvUp2.gameObject.SetActive(false);
                _btnCoating2.gameObject.SetActive(true);
                
                ExposedUI.Expose<S_BuildingEntryButton>(new S_BuildingEntryButton(_btnEnter2, _buildingPos, 1));
                break;
            case MultipleMode:
                _objSingleBtn.SetActive(false);
                _objDoubleBtn.SetActive(false);
                // The triple group's buttons are not toggled one by one; all three keep their
                // existing state.
                _objMultipleBtn.SetActive(true);
                
                ExposedUI.Expose<S_BuildingEntryButton>(new S_BuildingEntryButton(_btnLvUp3, _buildingPos, 0));
                ExposedUI.Expose<S_BuildingEntryButton>(new S_BuildingEntryButton(_btnEnter3, _buildingPos, 1));
                break;
        }
    }

    public void OnShow(int buildingPos, Action lvupCallback, Action<int> buildingCallback)
    {
        // Stored before the layout code runs, since SetMode exposes buttons with _buildingPos.
        _openLvUpView = lvupCallback;
        _openBuildingView = buildingCallback;
        _buildingPos = buildingPos;
        _isActive = true;
        gameObject.SetActive(true);

        // The layout is keyed by building type here, while SetShowAdapt keys on building position.
        switch (Cfg.Building.GetBuildingTypeByPos(buildingPos))
        {
            case (int)Bh_Constructing.Barrack:
                // For a barrack, ReachMaxLv decides whether level-up shows, and the coating unlock
                // picks the group. Unlocked gives coating and enter at max level, or all three
                // below it; locked gives enter alone at max level, or level up and enter below it.
                var reachLv = Cfg.Building.ReachMaxLv(buildingPos, Singleton<BuildingInfo>.Instance.GetBuildingLv(buildingPos));
                if (Singleton<CoatingInfo>.Instance.FuncUnlock())
                {
                    SetMode(reachLv ? CoatingAndEnterMode : MultipleMode);
                }
                else
                {
                    SetMode(reachLv ? EnterMode : LvUpAndEnterMode);
                }
                break;
            
            case 6:
            case 8:
            case 13:
            case 15:
            case 16:
            case 17:
            case 21:
            case 22:
            case 23:
            case 26:
            case 28:
            case 30:
            case 40:
            case 50:
                // These types show enter alone at max level, otherwise level up and enter side by
                // side.
                SetMode(Cfg.Building.ReachMaxLv(buildingPos, Uinfo.Instance.Building.GetBuildingLv(buildingPos)) ? EnterMode : LvUpAndEnterMode);
                break;
            
            case 9:
            case 11:
            case 12:
            case 20:
            case 45:
            case 46:
            case 51:
                // These types only ever offer enter.
                SetMode(EnterMode);
                break;
            default:
                // Other types offer level up only; at max level there is nothing to press, so the
                // panel closes at once.
                if (!Cfg.Building.ReachMaxLv(buildingPos, Uinfo.Instance.Building.GetBuildingLv(buildingPos)))
                {
                    SetMode(LvUpMode);
                }
                else
                {
                    Close();
                }
                break;
        }

        // Runs after SetMode because it reads which group SetMode left active.
        SetShowAdapt(buildingPos);
    }

    private void SetShowAdapt(int buildingPos)
    {
        // Reset first so the 0.9 scale from the default case doesn't carry into the next show.
        _transformContent.localScale = Vector3.one;
        switch (buildingPos)
        {
            case (int)Bh_Constructing.Barrack:
                // Most cases choose the y by whether the two-button group is active, putting it
                // higher than the other layouts; for position 8 that is -55 against -105. Mode 5
                // leaves the double group inactive, so it takes the single-button value.
                if (_objDoubleBtn.activeSelf)
                {
                    _transformContent.localPosition = new Vector3(-25, -155, 0);
                }
                else
                {
                    _transformContent.localPosition = new Vector3(-25, -208, 0);
                }
                break;
            case 1010:
            case 2010:
            case 3010:
                if (_objDoubleBtn.activeSelf)
                {
                    _transformContent.localPosition = new Vector3(-39, -173, 0);
                }
                else
                {
                    _transformContent.localPosition = new Vector3(-32, -226, 0);
                }
                break;
            case 26:
                if (_objDoubleBtn.activeSelf)
                {
                    _transformContent.localPosition = new Vector3(9, -114, 0);
                }
                else
                {
                    _transformContent.localPosition = new Vector3(9, -166, 0);
                }
                break;
            case 6:
            case 1006:
            case 2006:
            case 3006:
                if (_objDoubleBtn.activeSelf)
                {
                    _transformContent.localPosition = new Vector3(9, -100, 0);
                }
                else
                {
                    _transformContent.localPosition = new Vector3(9, -150, 0);
                }
                break;
            case 8:
                if (_objDoubleBtn.activeSelf)
                {
                    _transformContent.localPosition = new Vector3(0, -55, 0);
                }
                else
                {
                    _transformContent.localPosition = new Vector3(0, -105, 0);
                }
                break;
            case 1008:
            case 2008:
            case 3008:
                if (_objDoubleBtn.activeSelf)
                {
                    _transformContent.localPosition = new Vector3(-6.5f, -100, 0);
                }
                else
                {
                    _transformContent.localPosition = new Vector3(-6.5f, -152, 0);
                }
                break;
            case 28://巡林处
                if (_objDoubleBtn.activeSelf)
                {
                    _transformContent.localPosition = new Vector3(-14, -102, 0);
                }
                else
                {
                    _transformContent.localPosition = new Vector3(-14, -150, 0);
                }
                break;
            case 30://宠物训练场
                if (_objDoubleBtn.activeSelf)
                {
                    _transformContent.localPosition = new Vector3(0, -83, 0);
                }
                else
                {
                    _transformContent.localPosition = new Vector3(0, -133, 0);
                }
                break;
            case 21:
            case 22:
            case 23:
            case 1021:
            case 2021:
            case 3021:
            case 3022:
            case 3023:
                if (_objDoubleBtn.activeSelf)
                {
                    _transformContent.localPosition = new Vector3(0, -90, 0);
                }
                else
                {
                    _transformContent.localPosition = new Vector3(0, -142, 0);
                }
                break;
            case 3016:
                if (_objDoubleBtn.activeSelf)
                {
                    _transformContent.localPosition = new Vector3(-4, 9, 0);
                }
                else
                {
                    _transformContent.localPosition = new Vector3(-4, -44, 0);
                }
                break;
            case 9://宝箱
                // This and a few later positions use one fixed spot whatever group is active.
                _transformContent.localPosition = new Vector3(0, -190, 0);
                break;
            case 11://mark
                _transformContent.localPosition = new Vector3(0, -125, 0);
                break;
            case 12:
                if (_objDoubleBtn.activeSelf)
                {
                    _transformContent.localPosition = new Vector3(0, -100, 0);
                }
                else
                {
                    _transformContent.localPosition = new Vector3(0, -133, 0);
                }
                break;
            case 13://超级宝箱
                if (_objDoubleBtn.activeSelf)
                {
                    // The only case with a nonzero z offset.
                    _transformContent.localPosition = new Vector3(-320, -298, -164);
                }
                else
                {
                    _transformContent.localPosition = new Vector3(-320, -354, -125);
                }
                break;
            case 45:
                _transformContent.localPosition = new Vector3(0, -220, 0);
                break;

            case 20:
                _transformContent.localPosition = new Vector3(370, -217, 0);
                break;
            case 1020:
            case 2020:
            case 3020:
                _transformContent.localPosition = new Vector3(-9, -188, 0);
                break;

            case 17:
                if (_objDoubleBtn.activeSelf)
                {
                    _transformContent.localPosition = new Vector3(0, -118, 0);
                }
                else
                {
                    _transformContent.localPosition = new Vector3(0, -170, 0);
                }
                break;
            case 1017:
            case 2017:
            case 3017:
                if (_objDoubleBtn.activeSelf)
                {
                    _transformContent.localPosition = new Vector3(-3, -92, 0);
                }
                else
                {
                    _transformContent.localPosition = new Vector3(0, -138f, 0);
                }
                break;
            case 1050:
            case 2050:
            case 3050:
                if (_objDoubleBtn.activeSelf)
                {
                    _transformContent.localPosition = new Vector3(0, -230f, 0);
                }
                else
                {
                    _transformContent.localPosition = new Vector3(0, -274f, 0);
                }
                break;
            case 15:
                _transformContent.localPosition = new Vector3(-36, -72f, 0);
                break;
            case 46:
                _transformContent.localPosition = new Vector3(-18, -113, 0);
                break;
            default:
                // Unlisted positions get a 0.9 scale and a fixed y of -118.
                _transformContent.localScale = new Vector3(0.9f, 0.9f, 0.9f);
                _transformContent.localPosition = new Vector3(0, -118, 0);
                break;
        }
    }

    public void Close()
    {
        // Clearing _isActive also stops Update from polling input.
        _isActive = false;
        gameObject.SetActive(false);
        // Uses the current _mode, so the effect comes off the same button AddLvUpEffect used.
        RemoveLvUpEffect();
        // Resets the four rotating effects so the next show starts from zero rotation.
        for (int i = 0, iMax = _listEffectRotation.Count; i < iMax; i++)
        {
            _listEffectRotation[i].localEulerAngles = Vector3.zero;
        }
    }

    public void AddLvUpEffect()
    {
        if (_mode == LvUpMode)
        {
            // A fresh wrapper is built for the button each time; only the two level-up layouts
            // carry the effect, and other modes do nothing.
            new S_BuildingEntryButton(_btnLvUp1, _buildingPos, 0).AddEffect();
        }
        else if (_mode == LvUpAndEnterMode)
        {
            new S_BuildingEntryButton(_btnLvUp2, _buildingPos,0).AddEffect();
        }
    }

    public void RemoveLvUpEffect()
    {
        if (_mode == LvUpMode)
        {
            new S_BuildingEntryButton(_btnLvUp1, _buildingPos,0).RemoveEffect();
        }
        else if (_mode == LvUpAndEnterMode)
        {
            new S_BuildingEntryButton(_btnLvUp2, _buildingPos,0).RemoveEffect();
        }
    }

    public void Update()
    {
        // Skips input while closed or while the object is inactive.
        if (!_isActive || !transform.gameObject.activeSelf)
        {
            return;
        }
        // A left-button or touch press this frame that is not on UI closes the panel.
        if (Input.GetMouseButtonDown(0) && !GLobal.IsTouchOnUI())
        {
            Close();
        }
    }
}

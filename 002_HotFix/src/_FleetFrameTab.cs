/*
 * Drives one fleet team's formation tab: six ship slots, a panel for the team's autonomous combat
 * system, and either a chip panel or a chip-plus-support-skill pair. OnShow stores the team id,
 * refreshes the slots, then refreshes the combat panel and the chip side. Ships are rearranged by
 * dragging: Update polls the mouse each frame and routes press, hold and release to OnTouchDown,
 * OnTouchMove and OnTouchUp. These share _changeShipId, _selectIndex and _targetIndex, and
 * TouchEnd resets all three. A completed drop asks FleetFrameInfo to reorder the ships, then
 * re-runs OnShow with whichever argument was last used.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;

public class _FleetFrameTab : JDBehaviour
{
    #region 内部成员
    private _D_FleetFrame _mainDialog;
    private const string MainDialogName = "_D_FleetFrame";
    /// <summary>
    /// Looks the dialog up on first use and caches it; while the lookup yields null it is retried
    /// on every access.
    /// </summary>
    private _D_FleetFrame mainDialog
    {
        get
        {
            if (_mainDialog == null)
            {
                _mainDialog = DialogManager.GetInstanceOfDialog<_D_FleetFrame>();
            }
            return _mainDialog;
        }
    }
    #endregion
    #region 子物体
    /// <summary>
    /// Filled in Awake from Cards/01 to Cards/06, so list position i is the i-th entry of the
    /// team's slot data in RefreshSlot, while drag code addresses slots by their own SlotIndex
    /// through GetSlotItem.
    /// </summary>
    List<_FleetFrameItem> _slots;
    private P_FleetFrame _frameInfo;
    private int _teamId;
    #endregion

    #region 拖动舰船更换位置

    private RectTransform _rectTouchArea;
    /// <summary>
    /// Vector3.zero stands for "no press in progress"; Update only starts treating a hold as a drag
    /// once this differs from zero and from the current mouse position.
    /// </summary>
    Vector3 _mouseDownPos = Vector3.zero;
    /// <summary>
    /// -1 means nothing selected; OnTouchMove and OnTouchUp act only on positive values, so a slot
    /// whose SlotIndex is 0 could never be dragged or dropped onto.
    /// </summary>
    int _selectIndex = -1;
    int _targetIndex = -1;
    private bool _isInTouchArea;
    /// <summary>
    /// While true, Update ignores all input; it is set while the "ship in battle" alert is open and
    /// cleared by that alert's callback or by OnShow(int).
    /// </summary>
    private bool _touchBlock;
    /// <summary>
    /// Ship picked up by OnTouchDown; 0 means no drag candidate.
    /// </summary>
    private int _changeShipId;
    private _ChipSlotPanel _chipPanel;
    private _ChipSlotPanel _chipPanel2;
    private _SetSupportSkillPanel _supportSkillPanel; 
    Dictionary<int, int> _dicMatchSlot = new Dictionary<int, int>();
    #endregion

    #region 自主作战小系统
    private GameObject _objCombatSystem;
    private Button _btnCombatSystem;
    private Image _iconCombat;
    private JDText _textCombatName;
    private Button _btnCombatDetail;

    private GameObject _objCombatEmpty;
    private Button _btnCombatEmpty;

    #endregion

    public override void Awake()
    {
        // Concatenation gives the child paths "Cards/01" through "Cards/06".
        string str = "Cards/0";
        _slots = new List<_FleetFrameItem>
        {
            transform.Find<Transform>(str + 1).gameObject.AddBehaviour<_FleetFrameItem>(),
            transform.Find<Transform>(str + 2).gameObject.AddBehaviour<_FleetFrameItem>(),
            transform.Find<Transform>(str + 3).gameObject.AddBehaviour<_FleetFrameItem>(),
            transform.Find<Transform>(str + 4).gameObject.AddBehaviour<_FleetFrameItem>(),
            transform.Find<Transform>(str + 5).gameObject.AddBehaviour<_FleetFrameItem>(),
            transform.Find<Transform>(str + 6).gameObject.AddBehaviour<_FleetFrameItem>(),
        };
        _rectTouchArea = transform.Find<RectTransform>("Cards");

        _chipPanel = transform.Find("ChipInf").gameObject.AddBehaviour<_ChipSlotPanel>();
        _chipPanel2 = transform.Find("NewChipInf/ChipInf2").gameObject.AddBehaviour<_ChipSlotPanel>();
        _supportSkillPanel = transform.Find("NewChipInf/ChipInf1").gameObject.AddBehaviour<_SetSupportSkillPanel>();

        _objCombatSystem = transform.Find<GameObject>("CombatSystem");
        _btnCombatSystem = transform.Find<Button>("CombatSystem/Button");
        _iconCombat = transform.Find<Image>("CombatSystem/Icon/TaskIcon/Mask/Icon");
        _textCombatName = transform.Find<JDText>("CombatSystem/ButtonTips/Name");
        _btnCombatDetail = transform.Find<Button>("CombatSystem/ButtonTips");


        _objCombatEmpty = transform.Find<GameObject>("CombatEmpty");
        _btnCombatEmpty = transform.Find<Button>("CombatEmpty/Button");

        // Both buttons open the same selector; the lambdas read _teamId when clicked, so they
        // follow whichever team OnShow last set.
        _btnCombatSystem.onClick.AddListener(() =>
        {
            DialogManager.Show<_D_Top_SelectCombatSystem>().OnShow(_teamId);
        });

        _btnCombatEmpty.onClick.AddListener(() =>
        {
            DialogManager.Show<_D_Top_SelectCombatSystem>().OnShow(_teamId);
        });

        _btnCombatDetail.onClick.AddListener(() =>
        {
            // The detail dialog opens only when the team already has a combat system assigned.
            var info = Singleton<FleetCombatSystemInfo>.Instance.GetCombatInfoByTeam(_teamId);
            if(info!=null)
            {
                DialogManager.Show<_D_Top_CombatItemDetail>().OnShow(info.fid);
            }
        });

        // When some other dialog closes while the fleet dialog is shown, the drag tracking is
        // cleared so a press left over from before cannot make the next frames count as a drag.
        EventCenter.Instance.DialogClose.AddListener((Dialog dialog) =>
        {
            if (DialogManager.IsDialogShown<_D_FleetFrame>() && dialog.Name != MainDialogName)
            {
                _isMoving = false;
                _mouseDownPos = Vector3.zero;
            }
        });

        // The handler returns at once unless the fleet dialog is shown, so updates that arrive
        // while it is closed change nothing.
        EventCenter.Instance.UpdateFleetCombat.AddListener(RefreshCombatSystem);
    }

    public void OnShow(P_FleetFrame frameInfo)
    {
        // Kept so the reorder callback in OnTouchUp can re-show with the same frame data.
        _frameInfo = frameInfo;
        _teamId = _frameInfo.team_id;
        RefreshSlot();
   

        RefreshCombatSystem();//自主作战
        // With no departments the single chip panel is used; otherwise the second chip panel and
        // the support skill panel replace it.
        if (Singleton<DepartmentInfo>.Instance.DeptList.Count == 0)
        {
            _chipPanel.gameObject.SetActive(true);
            _chipPanel.Refresh(_teamId);
            _chipPanel2.gameObject.SetActive(false);
            _supportSkillPanel.gameObject.SetActive(false);

        }
        else
        {
            _chipPanel.gameObject.SetActive(false);
            _chipPanel2.gameObject.SetActive(true);
            _supportSkillPanel.gameObject.SetActive(true);

            _chipPanel2.Refresh(_teamId);
            _supportSkillPanel.Refresh(_teamId);
        }
        

    }

    public void OnShow(int teamId)
    {
        // Clearing the frame makes OnTouchUp's callback re-show by team id. This overload also
        // releases _touchBlock, which the frame overload leaves unchanged.
        _frameInfo = null;
        _teamId = teamId;
        _touchBlock = false;
        RefreshSlot();
        
        RefreshCombatSystem();//自主作战

        if (Singleton<DepartmentInfo>.Instance.DeptList.Count == 0)
        {
            _chipPanel.gameObject.SetActive(true);
            _chipPanel.Refresh(_teamId);
            _chipPanel2.gameObject.SetActive(false);
            _supportSkillPanel.gameObject.SetActive(false);
        }
        else
        {
            _chipPanel.gameObject.SetActive(false);
            _chipPanel2.gameObject.SetActive(true);
            _supportSkillPanel.gameObject.SetActive(true);
            _chipPanel2.Refresh(_teamId);
            _supportSkillPanel.Refresh(_teamId);
        }
    }

    #region 刷新UI
    /// <summary>
    /// 刷新格子
    /// </summary>
    public void RefreshSlot()
    {
        // Counts slots that take up capacity: ships first, then department slots, then empty
        // slots, until MaxShipSlots is reached.
        int index = 0;
        //格子总数
        int maxSlot = Singleton<ShipYardInfo>.Instance.MaxShipSlots;
        //格子数据中含战舰的格子数量
        var slotInfos = Singleton<FleetFrameInfo>.Instance.GetFrameSlotInfoByTeamId(_teamId);
        _dicMatchSlot.Clear();
        // Indexes _slots by position, so the team's slot data must hold no more than six entries.
        for (int i = 0; i < slotInfos.Count; i++)
        {
            var slotI = slotInfos[i];
            if (slotI.ship_id > 0)
            {
                _slots[i].Refresh(slotI, _teamId);
                index++;
            }
            else
            {
                _slots[i].Refresh(slotI, _teamId);
            }
        }

        // Ship slots are never hidden. An empty slot stays visible while capacity remains; one
        // holding a department uses up a place, and once the count reaches maxSlot any remaining
        // empty slot is hidden.
        for (int i = 0; i < _slots.Count; i++)
        {
            var item = _slots[i];
            if (_slots[i].SlotInfo.ship_id <= 0)
            {
                if (index < maxSlot)
                {
                    if (item.SlotInfo.sectData != null)
                    {
                        index++;
                    }
                    continue;
                }

                _slots[i].Hide();
            }
        }


        //上阵部门但没放入格子中
        for (int i = 0; i < _slots.Count; i++)
        {
            // Fills leftover capacity with blank slots in list order. Example: maxSlot 4, two
            // ships, one department slot and three blank slots give 2, then 3 after the second
            // pass; here the first blank slot makes 4 and the other two are hidden.
            if (_slots[i].SlotInfo.ship_id <= 0 && _slots[i].SlotInfo.sectData == null)
            {
                if (index < maxSlot)
                {
                    index++;
                    continue;
                }

                _slots[i].Hide();

            }
        }
    }

    private void RefreshCombatSystem()
    {
        // Returns early so event-driven calls do nothing while the fleet dialog is closed.
        if (!DialogManager.IsDialogShown<_D_FleetFrame>())
        {
            return;
        }
        _objCombatEmpty.SetActive(false);
        // When that feature is locked, both the combat panel and its empty placeholder stay
        // hidden.
        if(!Cfg.IconOpen.IsUnlock(48))
        {
            _objCombatSystem.SetActive(false);
            return;
        }
        _objCombatSystem.SetActive(true);
        var info = Singleton<FleetCombatSystemInfo>.Instance.GetCombatInfoByTeam(_teamId);
        // With the feature unlocked but nothing assigned, only the placeholder with its select
        // button is shown.
        if (info == null)
        {
            _objCombatSystem.SetActive(false);
            _objCombatEmpty.SetActive(true);
            return;
        }
        var cfg = Cfg.CombatSystem.GetData(info.fid);
        _iconCombat.sprite = Cfg.CombatSystem.GetIcon(info.fid);
        // Joins the two name parts, with the second wrapped in a cyan rich-text colour tag.
        _textCombatName.text = string.Format("{0}<color=#00CCFF>{1}</color>", cfg.name1, cfg.name2);
    }

    #endregion


    public void Update()
    {
        // Checks run in order: alert block, fleet dialog on top by name, then the global touch
        // block layer; any of them suppresses drag input for this frame.
        if (_touchBlock)
        {
            return;
        }
        if (!DialogManager.GetTopDialog().Name.Contains(MainDialogName))//判断是否打开战舰界面
        {
            return;
        }

        if (_TouchBlockLayer.Instance.isActiveAndEnabled)
        {
            return;
        }

        if (Input.GetMouseButtonDown(0))
        {
            // OnTouchDown runs before the press position is stored, so the next frame compares the
            // cursor against the new press.
            OnTouchDown();
            _mouseDownPos = Input.mousePosition;
        }
        else if (Input.GetMouseButtonUp(0))
        {
            OnTouchUp();
            _isMoving = false;
            _mouseDownPos = Vector3.zero;
        }
        else
        {
            // A hold becomes a drag only after the cursor leaves the press point. From then on
            // OnTouchMove runs every frame until release.
            if (!_isMoving && !_mouseDownPos.Equals(Vector3.zero) && !_mouseDownPos.Equals(Input.mousePosition))
            {
                _isMoving = true;
            }
            if (_isMoving)
            {
                OnTouchMove();
            }
        }
    }

    #region 触屏实现替换舰船位置   
    /// <summary>
    /// 检查是否在触摸区域内
    /// </summary>
    private bool CheckTouchArea()
    {
        // Tests against the Cards rect using the dialog camera that renders the UI; the result is
        // also kept in _isInTouchArea.
        _isInTouchArea = RectTransformUtility.RectangleContainsScreenPoint(_rectTouchArea, Input.mousePosition, DialogManager.GetDialogCamera());
        return _isInTouchArea;
    }

    /// <summary>
    /// 按下屏幕
    /// </summary>
    private void OnTouchDown()
    {
        // Compares against the cached dialog instance itself, which is stricter than the name
        // check in Update.
        if (DialogManager.GetTopDialog() != mainDialog)
        {
            return;
        }
        if (CheckTouchArea())
        {
            _isInTouchArea = true;
            // The first slot reporting a positive ship id becomes the drag source; a press on an
            // empty slot selects nothing.
            for (int i = 0; i < _slots.Count; i++)
            {
                _FleetFrameItem slot = _slots[i];
                int shipid = slot.CheckTouchSlot();
                if (shipid > 0)
                {
                    _changeShipId = shipid;
                    _selectIndex = slot.SlotIndex;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// 松开屏幕
    /// </summary>
    private void OnTouchUp()
    {
        if (DialogManager.GetTopDialog() != mainDialog)
        {
            return;
        }
        // A swap is attempted only when a ship was picked and a different slot lies under the
        // cursor; otherwise the drag is just cancelled.
        if (_changeShipId > 0 && _selectIndex > 0 && _targetIndex > 0)
        {
            _FleetFrameItem target = GetSlotItem(_targetIndex);
            // The target's ship id and SlotIndex are passed to the reorder request along with the
            // dragged ship.
            int targetId = target.SlotInfo.ship_id;
            int newIndex = target.SlotIndex;
            P_ShipInfo changeShip = Singleton<ShipYardInfo>.Instance.FindShip(_changeShipId);
            if (_targetIndex < 0)
            {
                TouchEnd();
                return;
            }
            // Ships with in_attack other than 0 cannot be moved. Input is blocked until the alert
            // is confirmed, so no new drag starts behind it.
            if (changeShip.in_attack == 0)
            {
                // The callback resets the drag, then re-shows the tab so the slots show the new
                // order.
                Singleton<FleetFrameInfo>.Instance.ChangeShipAttackSeq(_changeShipId, targetId, newIndex, _teamId, () =>
                {
                    TouchEnd();
                    if (_frameInfo != null)
                    {
                        OnShow(_frameInfo);
                    }
                    else
                    {
                        OnShow(_teamId);
                    }
                });
            }
            else
            {
                _touchBlock = true;
                TouchEnd();
                Alert.Ok(Lang.Get("该战舰正在战斗中，无法操作")).SetCallback(() =>
                {
                    _touchBlock = false;
                });
            }
        }
        else
        {
            TouchEnd();
        }
    }

    /// <summary>
    /// 滑动
    /// </summary>
    private void OnTouchMove()
    {
        if (DialogManager.GetTopDialog() != mainDialog)
        {
            return;
        }
        if (CheckTouchArea())
        {
            // The dragged slot follows the cursor each frame; leaving the Cards area or having no
            // selection cancels the drag.
            if (_changeShipId > 0 && _selectIndex > 0)
            {
                _FleetFrameItem slot = GetSlotItem(_selectIndex);
                slot.SetStartPos(Input.mousePosition);
                slot.SetDrag();

                // Reset each frame so the target always reflects the current cursor position.
                _targetIndex = -1;
                for (int i = 0; i < _slots.Count; i++)
                {
                    _FleetFrameItem item = _slots[i];
                    // Any non-negative result counts, unlike the positive ship id OnTouchDown
                    // needs; if several slots match, the last in list order wins.
                    if (item.SlotIndex != _selectIndex && item.CheckTouchSlot() >= 0)
                    {
                        _targetIndex = item.SlotIndex;
                    }
                }
            }
            else
            {
                TouchEnd();
            }
        }
        else
        {
            TouchEnd();
        }
    }

    /// <summary>
    /// Tells each slot the drag has ended, then restores the "nothing selected" values checked by
    /// OnTouchMove and OnTouchUp.
    /// </summary>
    private void TouchEnd()
    {
        for (int i = 0; i < _slots.Count; i++)
        {
            _slots[i].SetTouchEnd();
        }
        _changeShipId = 0;
        _selectIndex = -1;
        _targetIndex = -1;
    }

    private bool _isMoving = false;
    #endregion



    /// <summary>
    /// Finds a slot by its SlotIndex rather than its list position; returns null when none matches.
    /// </summary>
    _FleetFrameItem GetSlotItem(int index)
    {
        for (int i = 0; i < _slots.Count; i++)
        {
            if (_slots[i].SlotIndex == index)
                return _slots[i];
        }

        return null;
    }
}

/// <summary>
/// Shows three chip slots for a team, with a tips button that lists the team's chip bonuses.
/// </summary>
class _ChipSlotPanel:JDBehaviour
{

    List<_FleetChipSlotItem>_chipSlotList;
    Button _btnChipTips;
    int _teamId;
    public override void Awake()
    {
        _chipSlotList = new List<_FleetChipSlotItem>
        {
            transform.Find("01").gameObject.AddBehaviour<_FleetChipSlotItem>(),
            transform.Find("02").gameObject.AddBehaviour<_FleetChipSlotItem>(),
            transform.Find("03").gameObject.AddBehaviour<_FleetChipSlotItem>(),
        };

        _btnChipTips = transform.Find<Button>("ButtonTips");

        _btnChipTips.onClick.AddListener(() =>
        {
            DialogManager.Show<_D_Tips_HelpDesc>().OnShow(Lang.Get("芯片加成"), Singleton<FleetChipInfo>.Instance.GetTeamChipAttriText(_teamId),
                _btnChipTips.transform.position, Direction.LeftDown, 250, new Vector2(-25, -25));
        });

        // Chip changes refresh the slots using the team id from the last Refresh call.
        EventCenter.Instance.FleetChipUpdate.AddListener(RefreshChipSlotList);
    }


    public void Refresh(int teamId)
    {
        _teamId = teamId;
        RefreshChipSlotList();
    }

    void RefreshChipSlotList()
    {
        for (int i = 0; i < _chipSlotList.Count; i++)
        {
            // Chip positions are passed 1-based: 1, 2 and 3.
            _chipSlotList[i].Refresh(_teamId, i+1);
        }
    }
}

/// <summary>
/// Shows the support skill set on a team, or an empty slot; either state opens the dialog for
/// setting it.
/// </summary>
public class _SetSupportSkillPanel : JDBehaviour
{
    Button _btnTips;
    GameObject _objFree;
    GameObject _objBusy;


    Image _icon;
    Image _iconQua;
    JDText _textName;
    Button _btnBusy;
    Button _btnFree;

    int _teamId;
    public override void Awake()
    {
        _btnTips = transform.Find<Button>("ButtonTips");
        _objBusy = transform.Find("01/Busy").gameObject;
        _objFree = transform.Find("01/Free").gameObject;

        _icon = transform.Find<Image>("01/Busy/Icon/ImageIcon");
        _iconQua = transform.Find<Image>("01/Busy/Icon/ImageQua");
        _btnBusy = _icon.transform.GetComponent<Button>();
        _btnFree = transform.Find<Button>("01/Free/Icon");
        _textName = transform.Find<JDText>("01/Busy/TextChipName");


        _btnBusy.onClick.AddListener(OpenSetSupportSkill);
        _btnFree.onClick.AddListener(OpenSetSupportSkill);

    }

    public void Refresh(int teamId)
    {
        _teamId = teamId;
        // A team counts as having a support skill only if it appears in the department's
        // fleet-to-skill map; the skill's level picks its config and icon, and its quality sets
        // the colours.
        if (Singleton<DepartmentInfo>.Instance.DicFleetToSuppportSkill.ContainsKey(teamId))
        {
            _objBusy.SetActive(true);
            _objFree.SetActive(false);
            int skillId = Singleton<DepartmentInfo>.Instance.DicFleetToSuppportSkill[teamId];
            int skillLv = Singleton<DepartmentInfo>.Instance.GetSupportSkillLv(skillId);
            var cfg = Cfg.Department.GetSupportSkillData(skillId, skillLv);

            _icon.sprite = Cfg.Department.GetSupportSkillIcon(skillId, skillLv);
            int quality = Singleton<DepartmentInfo>.Instance.GetSupportSkillQua(skillId);
            _iconQua.color = _ColorConfig.GetQuaColorHSV(quality);
            _textName.text = cfg.name;
            _textName.color = _ColorConfig.GetQuaColor(quality);
        }
        else
        {
            _objBusy.SetActive(false);
            _objFree.SetActive(true);
        }
    }

    /// <summary>
    /// Uses the team id stored by the last Refresh.
    /// </summary>
    void OpenSetSupportSkill()
    {
        DialogManager.Show<_D_Top_SetAgendaSupport>().OnShow(_teamId);
    }
}

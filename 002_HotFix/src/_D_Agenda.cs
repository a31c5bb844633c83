/*
 * Runs a full-screen dialog for one department's agenda: a header with title, node progress,
 * round, cost item and support button, plus one row of nodes per config line for the current
 * round. OnShow stores the department id that every later refresh reads, so it must come before
 * any refresh. Each row maps its child slots to node items keyed by horizontal offset, and each
 * item colours itself by node status and opens a node dialog when clicked. On a new round the
 * dialog blocks input, flies the visible nodes to the start button, rebuilds them, then flies them
 * back and unblocks. The shared _startTween flag lets closing the dialog cancel the delayed steps
 * of that sequence.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class _D_Agenda : Dialog
{
    private ListView  _listViewNodes;
    private JDText    _textNeedNodeCount;
    private JDText    _textRound;
    private Image     _iconCost;
    private JDText    _textCost;
    private Button    _btnAddCost;
    private Button    _btnSupport;
    private Button    _btnStartNode;
    private GameObject _objBlock;
    private JDText    _textTitle;


    private int _dptId;
    private int _costId;
    /// <summary>
    /// True from the new-round event until the return flight ends. Both delayed callbacks check it,
    /// and OnClose clears it, so closing mid-sequence turns the pending steps into no-ops.
    /// </summary>
    private bool _startTween;
    /// <summary>
    /// With these values the rebuild and return flight start at 1.2 s and the block lifts at 2.2 s.
    /// </summary>
    private readonly float _toStartTime  = 1f;
    private readonly float _midWaitTime  = 0.2f;
    private readonly float _toOriginTime = 1f;

    public override bool IsFullScreen()
    {
        return true;
    }

    protected override void InitRef()
    {
        _listViewNodes  = ListView.Create<_DepartmentNodeLine>(transform.Find("Main_01/Scroll View"));
        _textNeedNodeCount = transform.Find<JDText>("Main_01/Inf/TextNeedNodeCount");
        _textRound      = transform.Find<JDText>("Main_01/Inf/TextOrder");
        _iconCost       = transform.Find<Image>("Main_01/Inf/Cost/IconBg/Icon");
        _textCost       = transform.Find<JDText>("Main_01/Inf/Cost/Text");
        _btnAddCost     = transform.Find<Button>("Main_01/Inf/Cost/Btn");
        _btnSupport     = transform.Find<Button>("Main_01/ButtonBack/BtnSupport");
        _btnStartNode   = transform.Find<Button>("Main_01/Scroll View/Viewport/Content/ListItemStart/04");
        _textTitle      = transform.Find<JDText>("Main_01/TextTitle");
        _objBlock       = transform.Find("Block").gameObject;
    }

    protected override void OnCreate()
    {
        InitButtons();
        InitEvents();
    }

    private void InitEvents()
    {
        // Updates that arrive while the dialog is hidden are skipped, because OnShow refreshes
        // everything anyway.
        AddEvent(EventCenter.Instance.DepartmentUpdate, () =>
        {
            if (IsShowing)
            {
                RefreshUI();
                RefreshNodes();
            }
        });
        AddEvent<int>(EventCenter.Instance.DepartmentNewRoundStart, (dptId) =>
        {
            if (IsShowing)
            {
                _startTween = true;
                _objBlock.SetActive(true);
                ShowNodesToStartTween();

                // The rebuild runs while the nodes sit at the start button, so the new round's
                // nodes fly out from there to their slots.
                PerformWithDelay(_toStartTime + _midWaitTime, () =>
                {
                    if (_startTween)
                    {
                        RefreshUI();
                        RefreshNodes();
                        ShowNodesToOriginTween();
                    }
                });

                PerformWithDelay(_toStartTime + _midWaitTime + _toOriginTime, () =>
                {
                    if (_startTween)
                    {
                        _objBlock.SetActive(false);
                        _startTween = false;
                    }
                });
            }
        });
        // The buffered item event refreshes only the header, since the shown cost count comes from
        // the bag.
        AddBufferedEvent(EventCenter.Instance.UpdatePlayerItem, RefreshUI);
    }

    private void InitButtons()
    {
        _btnSupport.onClick.AddListener(() =>
        {
            DialogManager.Show<_D_Top_AgendaSupport>().OnShow();
        });
        _btnStartNode.onClick.AddListener(() =>
        {
            // The attribute-value tips open only when at least one node is active; otherwise a
            // message is shown.
            if (Singleton<DepartmentInfo>.Instance.IsNotActiveAnyNode(_dptId))
            {
                MessageManager.Show(Lang.Get("指挥官还未激活节点"));
                return;
            }
            DialogManager.Show<_D_Tips_AgendaAttriValue>().OnShow(Singleton<DepartmentInfo>.Instance.GetDepartmentAddValues(_dptId), _btnStartNode.transform.position);
        });

        _btnAddCost.onClick.AddListener(() =>
        {
            DialogManager.Show<_D_Top_BuyAgendaCost>().OnShow();
        });
    }

    public void OnShow(int dptId)
    {
        _dptId = dptId;

        // OnClose kills the tweens but does not hide the block, so it is reset here in case the
        // dialog was closed mid-animation.
        _objBlock.SetActive(false);

        RefreshUI();
        RefreshNodes();
    }

    protected override void OnClose()
    {
        _startTween = false;
        KillTween();
    }

    private void RefreshUI()
    {
        cfg_department dpt = Cfg.Department.GetDepartmentData(_dptId);

        // Departments with type above zero pay with badges and all others with passes. Only type 0
        // gets the buy-cost button.
        _costId            = dpt.type > 0 ? ItemId.DepartmentBadge : ItemId.DepartmentPass;
        P_Department _info = Singleton<DepartmentInfo>.Instance.GetDeptInfoById(_dptId);

        _textTitle.text = dpt.name;

        // UnlockNodeCount is indexed by round, so round 2 reads the third entry and the round must
        // lie within the array.
        _textNeedNodeCount.text = Lang.Get("开启支援技能所需节点数:{0}/{1}", _info.ActiveNodeList.Count, dpt.UnlockNodeCount[_info.round]);
        _textRound.text         = Lang.Get("当前议程轮次: {0}", _info.round);
        _iconCost.sprite        = Cfg.Item.GetItemIcon(_costId);
        _textCost.text          = GLobal.NumFormat(Singleton<BagInfo>.Instance.GetItemCount(_costId));

        int skillLv = Singleton<DepartmentInfo>.Instance.GetSupportSkillLv(dpt.skill_id);
        // The support button sprite shows whether the department's support skill has any level.
        _btnSupport.image.sprite = skillLv > 0
            ? JDResources.Load<Sprite>("Button/btn_831")
            : JDResources.Load<Sprite>("Button/btn_241");

        _btnAddCost.gameObject.SetActive(dpt.type == 0);
    }

    private void RefreshNodes()
    {
        _listViewNodes.Clear();
        P_Department _info = Singleton<DepartmentInfo>.Instance.GetDeptInfoById(_dptId);
        int          line  = 1;
        while (true)
        {
            List<cfg_department_node> cfgNodes = Cfg.Department.GetNodesByDepartmentLine(_dptId, line, _info.round);
            if (cfgNodes == null)
                break;
            line++;
            _listViewNodes.AddItem<_DepartmentNodeLine>().Refresh(cfgNodes);
        }
    }

    private void ShowNodesToStartTween()
    {
        // Moving the button's parent to first sibling draws it beneath the rows, so the flying
        // nodes stay visible over it.
        _btnStartNode.transform.parent.SetAsFirstSibling();
        for (int i = 0; i < _listViewNodes._listItems.Count; i++)
        {
            var listItem = (_DepartmentNodeLine)_listViewNodes._listItems[i];
            listItem.ShowNodesToStartTween(_btnStartNode.transform.position, _toStartTime);
        }
    }

    private void ShowNodesToOriginTween()
    {
        _btnStartNode.transform.parent.SetAsFirstSibling();
        for (int i = 0; i < _listViewNodes._listItems.Count; i++)
        {
            var listItem = (_DepartmentNodeLine)_listViewNodes._listItems[i];
            listItem.ShowNodesToOriginTween(_btnStartNode.transform.position, _toStartTime);
        }
    }

    private void KillTween()
    {
        // Besides stopping the tweens, this snaps every refreshed slot back to its origin, so a
        // reopened dialog never shows nodes stuck mid-flight.
        for (int i = 0; i < _listViewNodes._listItems.Count; i++)
        {
            var listItem = (_DepartmentNodeLine)_listViewNodes._listItems[i];
            listItem.KillTween();
            listItem.SetNodesToOriginPos();
        }
    }
}

/// <summary>
/// One agenda row. Each child transform is a node slot, and only slots given data by Refresh are
/// shown.
/// </summary>
internal class _DepartmentNodeLine : ListItem
{
    private Dictionary<int, _DepartmentNodeItem> _nodes;

    public override void OnCreate()
    {
        _nodes = new Dictionary<int, _DepartmentNodeItem>();
        for (int i = 0; i < transform.childCount; i++)
        {
            _DepartmentNodeItem item = transform.GetChild(i).gameObject.AddBehaviour<_DepartmentNodeItem>();
            // Keys are the child index minus 4, so with nine children, child 0 maps to -4, child 4
            // to 0 and child 8 to 4. A config pos_x outside the keys makes Refresh throw
            // KeyNotFoundException.
            _nodes.Add(i - 4, item);
            item.Hide();
        }
    }

    //传入要渲染的节点数据
    public void Refresh(List<cfg_department_node> nodeDataList)
    {
        // Every slot is hidden first so slots this line's config does not use stay hidden.
        foreach (var item in _nodes)
        {
            item.Value.Hide();
        }

        for (var i = 0; i < nodeDataList.Count; i++)
        {
            var data = nodeDataList[i];
            _nodes[data.pos_x].Refresh(data);
        }
    }


    public void SetNodesToOriginPos()
    {
        List<_DepartmentNodeItem> items = _nodes.Values.ToList();
        for (int i = 0; i < items.Count; i++)
        {
            items[i].ToOriginPos();
        }
    }

    public void ShowNodesToStartTween(Vector3 startPos, float time)
    {
        foreach (var item in _nodes)
        {
            // Only active slots animate; hidden slots may hold no node data for computing a
            // position.
            if (item.Value.gameObject.activeSelf)
            {
                item.Value.ShowNodesToStartTween(startPos, time);
            }
        }
    }

    public void ShowNodesToOriginTween(Vector3 startPos, float time)
    {
        foreach (var item in _nodes)
        {
            if (item.Value.gameObject.activeSelf)
            {
                item.Value.ShowNodesToOriginTween(startPos, time);
            }
        }
    }

    internal void KillTween()
    {
        foreach (var item in _nodes)
        {
            if (item.Value.gameObject.activeSelf)
            {
                item.Value.KillTween();
            }
        }
    }
}

internal class _DepartmentNodeItem : JDBehaviour
{
    private GameObject[] _objBgs;
    private Image        _iconType;
    private Button       _btn;

    private Color[] _colorIconStatus;

    private cfg_department_node _nodeData;
    private Tween _tween;

    public override void Awake() //不能用start,因为激活状态
    {
        _objBgs = new[]
        {
            transform.Find("BgUnActive").gameObject,
            transform.Find("BgToActive").gameObject,
            transform.Find("BgActived").gameObject
        };
        // The colours share indices with _objBgs: 0 for not activatable, 1 for activatable, 2 for
        // activated.
        _colorIconStatus = new Color[]
        {
            new Color(0f,    0.33f, 0.4f, 0.5f),
            new Color(0f,    0.51f, 0.59f, 1f),
            new Color(0.8f,  0.98f, 1f,    1f),
        };
        _iconType = transform.Find<Image>("ImageType");
        _btn      = transform.GetComponent<Button>();
        
        _btn.onClick.AddListener(() =>
        {
            // Clicks are ignored while the node is flying.
            if (_tween != null && _tween.IsPlaying())
                return;
            
            // The node dialog opens only for status 0 or below; activated nodes (status 1) and
            // other positive statuses do nothing.
            if (Singleton<DepartmentInfo>.Instance.GetNodeStatus(_nodeData.dept_id, _nodeData.id) <= 0)
                DialogManager.Show<_D_Top_AgendaNode>().OnShow(_nodeData.id);
        });
    }

    public void Refresh(cfg_department_node nodeData)
    {
        gameObject.SetActive(true);
        _nodeData          = nodeData;

        for (int i = 0; i < _objBgs.Length; i++)
        {
            _objBgs[i].SetActive(false);
        }
        _iconType.sprite = Cfg.Ship.GetShipTypeNewIcon3(nodeData.target_ship_type);

        int nodeStatus = Singleton<DepartmentInfo>.Instance.GetNodeStatus(_nodeData.dept_id, _nodeData.id);
        // Status 0 uses the activatable look and status 1 the activated look. Any other value
        // falls back to the not-activatable look.
        switch (nodeStatus)
        {
            case 0:
                _objBgs[1].SetActive(true);
                _iconType.color = _colorIconStatus[1];
                break;
            case 1:
                _objBgs[2].SetActive(true);
                _iconType.color = _colorIconStatus[2];
                break;
            default:
                _objBgs[0].SetActive(true);
                _iconType.color = _colorIconStatus[0];
                break;
        }
    }

    //恢复启动前初始位置
    public void ToOriginPos()
    {
        // Slots never refreshed have no data to place them from, so they stay where they are.
        if (_nodeData == null) return;
        transform.localPosition = GetOriginLocalPos();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void ShowNodesToStartTween(Vector3 startPos, float time)
    {
        // Killing first stops an earlier tween from fighting the new one over the transform.
        KillTween();
        transform.localPosition = GetOriginLocalPos();
        // The target is a world position, the button's, while the origin is local to the row.
        _tween                  = transform.DOMove(startPos, time);
    }

    public void ShowNodesToOriginTween(Vector3 startPos, float time)
    {
        KillTween();
        transform.position = startPos;
        // The node jumps to the world start point, then tweens back in local space to its slot.
        _tween             = transform.DOLocalMove(GetOriginLocalPos(), time);
    }

    public void KillTween()
    {
        if (_tween == null) return;
        _tween.Kill();
        _tween = null;
    }

    private Vector3 GetOriginLocalPos()
    {
        // The origin is 100 local units per pos_x step along x with y reset to 0; for example,
        // pos_x -2 gives (-200, 0, 0).
        return new Vector3(_nodeData.pos_x * 100, 0, 0);
    }
}

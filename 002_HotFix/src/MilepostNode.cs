/*
 * Drives one milestone node widget and the connector line that leaves it. _MilepostNode.OnCreate
 * caches child objects by path and wires a click that sends the node's data to the tab's detail
 * panel. Refresh stores the config row and state, places the node in one of four horizontal slots,
 * and records the line anchor's world position one frame later. SetSelect and SetState toggle the
 * four state images, and selection also fades in the player's head icon. WriteLine hands two world
 * points to _MilepostLine, which orients and sizes its line on the first call only and afterwards
 * only swaps the normal and doing images.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class _MilepostNode
{
    private Transform _transform;                                       //节点根对象
    private GameObject _stateLocked;                                     //上锁状态
    private GameObject _stateCompleted;                                  //完成状态
    private GameObject _stateSelect;                                     //选择状态
    private GameObject _stateNormal;                                     //常规状态
    private Text _txtName;                                              //节点名称
    private Button _btn;                                                 //节点按钮
    /// <summary>
    /// Wraps the child named Line; WriteLine forwards straight to it.
    /// </summary>
    private _MilepostLine _line;
    private Transform _tansDoing;                                        //是否可领取
    private Image _imgDoing;

    //位置
    const float PosX1 = -243f;
    /// <summary>
    /// Slot X values PosX1 to PosX4 step 170 units from left to right; the private GetPos returns
    /// them for slots 1 to 4 and 0 for any other slot.
    /// </summary>
    const float PosX2 = -73f;
    const float PosX3 = 97f;
    const float PosX4 = 267f;
    const float PosY = -61f;

    /// <summary>
    /// Set by a callback deferred to the next frame in Refresh, so it keeps its previous value
    /// until that frame has run.
    /// </summary>
    public Vector3 LineStartPos;                                       //连线的起始点
    public MilepostState State;                                        //状态
    private cfg_milestone_desc _info;                                  //对应数据

    public void OnCreate(Transform t)
    {
        _transform = t;

        _stateLocked = _transform.Find("ImageLocked").gameObject;
        _stateCompleted = _transform.Find("ImageCompleted").gameObject;
        _stateSelect = _transform.Find("ImageSelect").gameObject;
        _stateNormal = _transform.Find("ImageNormal").gameObject;
        _tansDoing = _transform.Find("ImDoing");
        _imgDoing = _transform.Find<Image>("ImDoing/Image");

        _txtName = _transform.Find<JDText>("Text");
        _btn = _transform.Find<Button>("");
        _line = new _MilepostLine(t.Find("Line"));

        // The handler reads _info when clicked, so it sends the row from the latest Refresh;
        // before any Refresh it is null, and SetPanelInfo(null) clears the panel.
        _btn.onClick.AddListener(() =>
        {
            _MilepostTaskTab.Instance.SetPanelInfo(_info);
        });
    }
    //刷新节点
    public void Refresh(cfg_milestone_desc info, MilepostState state)
    {
        _info = info;
        State = state;

        // Completed nodes get a localized suffix after the name; other states show the bare name.
        _txtName.text = State == MilepostState.Completed ? _info.milestone_name + Lang.Get("（已完成）") : _info.milestone_name;
        // The config maps the milestone index to a slot, which the private GetPos turns into a
        // local X; Y is the shared PosY and Z becomes 0.
        var pos = Cfg.Milepost.GetPos(_info.index);
        _transform.localPosition = new Vector3(GetPos(pos), PosY);
        // The Line child's world position is read one frame later rather than now, and the tab
        // later uses it as this node's line start point.
        _Scheduler.Instance.PerformInNextFrame(() =>
        {
            LineStartPos = _transform.Find("Line").position;     //拿线的起始点
        });

        _transform.gameObject.SetActive(true);

        SetState();
    }


    //设置选中
    public void SetSelect(bool sel)
    {
        // Selection shows only the select image and pops in the player's head icon, scaling 0 to 1
        // and alpha 0 to 1 over 0.5 seconds with DOTween.
        if (sel)
        {
            _stateLocked.SetActive(false);
            _stateCompleted.SetActive(false);
            _stateSelect.SetActive(true);
            _stateNormal.SetActive(false);
            _tansDoing.gameObject.SetActive(true);
            _imgDoing.sprite = Cfg.Role.GetHeadIcon(PlayerInfo.Instance.Info.uphoto, 0);
            _tansDoing.localScale = Vector3.zero;
            _imgDoing.color = new Color(1, 1, 1, 0);
            _tansDoing.DOScale(Vector3.one, 0.5f);
            _imgDoing.DOColor(Color.white, 0.5f);
        }
        else
        {
            // Deselecting restores the state-based look, which also hides the head icon again.
            SetState();
        }
    }

    //根据状态设置样式
    private void SetState()
    {
        // The head icon is hidden first so it never stays up after a selection; a Default state
        // matches no branch and leaves the images as they were.
        _tansDoing.gameObject.SetActive(false);
        if (State == MilepostState.Doing)
        {
            _stateLocked.SetActive(false);
            _stateCompleted.SetActive(false);
            _stateSelect.SetActive(false);
            _stateNormal.SetActive(true);
            // Doing names are yellow (255, 240, 0), Locked names are blue at alpha 128/255, and
            // Completed names are cyan-green.
            _txtName.color = new Color(1, 240f / 255, 0, 1);
        }
        else if (State == MilepostState.Locked)
        {
            _stateSelect.SetActive(false);
            _stateLocked.SetActive(true);
            _stateCompleted.SetActive(false);
            _stateNormal.SetActive(false);
            _txtName.color = new Color(57f / 255, 131f / 255, 182f / 255, 128f / 255);
        }
        else if (State == MilepostState.Completed)
        {
            _stateSelect.SetActive(false);
            _stateLocked.SetActive(false);
            _stateCompleted.SetActive(true);
            _stateNormal.SetActive(false);
            _txtName.color = new Color(0, 1, 0.8f, 1);
        }
    }

    //绘制线(参数为起点和终点的世界坐标)
    public void WriteLine(Vector2 posStart, Vector2 posEnd, MilepostState state)
    {
        // Only the first call on a node fixes the line's geometry; later calls just switch its
        // style by state.
        _line.Init(posStart, posEnd, state);
    }

    //工具
    private float GetPos(int pos)
    {
        // Example: slot 3 gives 97, and slot 0 or 5 gives 0.
        switch (pos)
        {
            case 1:
                return PosX1;
            case 2:
                return PosX2;
            case 3:
                return PosX3;
            case 4:
                return PosX4;
            default:
                return 0;
        }
    }
}
//连线
public class _MilepostLine
{
    private Transform _transform;
    private RectTransform _lineNormal;
    private RectTransform _lineDoing;
    private Vector3 _posStart;               //起始位置
    private Vector3 _posEnd;                 //结束位置

    //用于校准线
    private const float PosOffset = 2.65f;                         //从节点边缘开始画线，需与场景匹配 
    /// <summary>
    /// Subtracted from the measured length so the line stops short of the next node; endpoints 300
    /// local units apart give a width of 224.
    /// </summary>
    private const float LenOffset = 76;
    /// <summary>
    /// Makes the position, angle and length get set once per line; later Init calls only switch
    /// between the two line images.
    /// </summary>
    private bool _init;

    public _MilepostLine(Transform t)
    {
        _transform = t;

        _lineNormal = _transform.Find<RectTransform>("Line_01");
        _lineDoing = _transform.Find<RectTransform>("Line_02");
    }

    //参数为坐标
    public void Init(Vector3 posStart, Vector3 posEnd, MilepostState state)
    {
        // The next node's Doing state shows Line_02; any other state shows Line_01.
        if (state == MilepostState.Doing)
        {
            _lineNormal.gameObject.SetActive(false);
            _lineDoing.gameObject.SetActive(true);
        }
        else
        {
            _lineNormal.gameObject.SetActive(true);
            _lineDoing.gameObject.SetActive(false);
        }

        if (!_init)
        {
            _posStart = posStart;
            _posEnd = posEnd;

            // Unit direction from start to end; the line root is pushed PosOffset world units
            // along it so drawing begins off the node's edge.
            var pos = (posEnd - posStart).normalized;

            _transform.position += pos * PosOffset;
            _transform.position.Set(_transform.position.x, _transform.position.y, 0);

            //角度
            _transform.localEulerAngles = Vector3.forward * (Mathf.Atan2(pos.y, pos.x) * Mathf.Rad2Deg);

            //需根据起点终点的缩放值调整
            float len = (_transform.InverseTransformPoint(_posEnd) - _transform.InverseTransformPoint(_posStart)).magnitude - LenOffset;
            // The length is measured between both endpoints converted into the line's local space,
            // so scale is taken into account, and then reduced by LenOffset. The Z rotation above
            // is atan2 of the direction, so a direction of (0, -1) gives -90 degrees. Both images
            // get this width and Line_01's height.
            _lineNormal.sizeDelta = new Vector2(len, _lineNormal.sizeDelta.y);
            _lineDoing.sizeDelta = new Vector2(len, _lineNormal.sizeDelta.y);

            _init = true;
        }
    }
}

/*
 * Runs the milestone tab: a scrolling list of rows whose nodes are linked by lines, plus a detail
 * panel for the chosen node. Awake sets the static Instance, builds the list and caches the panel
 * widgets. OnShow creates the rows once, refreshes every node from config and player progress,
 * draws the lines a frame later, and then fills the panel with the node to focus, after a scroll
 * when one is requested. DicMileNodes, keyed by node order from 1, is shared by RefreshNode,
 * RefreshLine and SetNode. A MilepostUpdate event runs OnShow again, but only while the tab is
 * showing.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class _MilepostTaskTab : TabViewBase
{
    //单例
    public static _MilepostTaskTab Instance { get; set; }

    //侧边栏
    private Button _btnInvite;
    private ListView _listView;
    private RectTransform _contentTrans;
    private RectTransform _view;
    /// <summary>
    /// Row height used by Move to scroll; GetEnd adds a gap of 20 to it for each row.
    /// </summary>
    private float _detalH = 115;
    private GameObject _node;

    //面板
    private Text _txtTitle;                                 //面板标题
    private Text _txtTask1;                                 //任务1
    private Text _txtTask2;                                 //任务2
    private Text _txtNum1;                                 //进度1
    private Text _txtNum2;                                 //进度2
    private Button _btnGet;                                //领取
    private Text _txtBtn;                                 //按钮文本
    private Image[] _imgIcon;                                    //奖励图标，有四个
    private Image[] _imgQua;                                //奖励品级，有四个
    private JDText[] _txtName;                                //奖励名字，有四个
    private JDText[] _txtCount;                               //奖励数量，有四个
    private Button[] _btnTips;                                //奖励按钮，有四个

    private bool _init;
    /// <summary>
    /// Asks OnShow to scroll toward the current row; it is set on the first show and by each update
    /// event.
    /// </summary>
    private bool _needMove;
    /// <summary>
    /// Rows keyed by row number starting at 1.
    /// </summary>
    private Dictionary<int, _MilepostRow> _dicMilepostInfo;

    //信息
    public Dictionary<int, _MilepostNode> DicMileNodes;           //缓存Node用于划线
    public int CurNodeId;                                         //选择的Node
    private cfg_milestone_desc _nodeInfo;                         //选择的节点信息
    private readonly Color _color = new Color(1, 55f/255, 55f/255);              //红色提示
    /// <summary>
    /// True between OnShow and OnClose; update events refresh the view only while it is set.
    /// </summary>
    private bool _isShowing;

    public override void Awake()
    {
        // Nodes and update handlers reach the tab through this static, which each Awake
        // overwrites.
        Instance = this;
        _init = false;
        _dicMilepostInfo = new Dictionary<int, _MilepostRow>();
        DicMileNodes = new Dictionary<int, _MilepostNode>();

        _btnInvite = transform.Find<Button>("Button");
        _listView = ListView.Create<_MilepostRow>(transform.Find("Scroll View"));
        _contentTrans = transform.Find<RectTransform>("Scroll View/Viewport/Content");
        _view = transform.Find<RectTransform>("Scroll View/Viewport");

        _txtTitle = transform.Find<JDText>("Inf/TextName");
        _txtTask1 = transform.Find<JDText>("Inf/TextTask1");
        _txtTask2 = transform.Find<JDText>("Inf/TextTask2");
        _txtNum1 = transform.Find<JDText>("Inf/TextDo1");
        _txtNum2 = transform.Find<JDText>("Inf/TextDo2");
        _btnGet = transform.Find<Button>("Inf/Button");
        _txtBtn = _btnGet.transform.Find<JDText>("Text");
        _imgIcon = new Image[]
        {
            transform.Find<Image>("Inf/01/ImageIcon"),
            transform.Find<Image>("Inf/02/ImageIcon"),
            transform.Find<Image>("Inf/03/ImageIcon"),
            transform.Find<Image>("Inf/04/ImageIcon")
        };
        _imgQua = new Image[]
        {
            transform.Find<Image>("Inf/01/ImageQua"),
            transform.Find<Image>("Inf/02/ImageQua"),
            transform.Find<Image>("Inf/03/ImageQua"),
            transform.Find<Image>("Inf/04/ImageQua")
        };
        _txtName = new JDText[]
        {
            transform.Find<JDText>("Inf/01/TextName"),
            transform.Find<JDText>("Inf/02/TextName"),
            transform.Find<JDText>("Inf/03/TextName"),
            transform.Find<JDText>("Inf/04/TextName")
        }; 
        _txtCount = new JDText[]
        {
            transform.Find<JDText>("Inf/01/TextCount"),
            transform.Find<JDText>("Inf/02/TextCount"),
            transform.Find<JDText>("Inf/03/TextCount"),
            transform.Find<JDText>("Inf/04/TextCount")
        }; 
        _btnTips = new Button[]
        {
            transform.Find<Button>("Inf/01/Image"),
            transform.Find<Button>("Inf/02/Image"),
            transform.Find<Button>("Inf/03/Image"),
            transform.Find<Button>("Inf/04/Image")
        };

        _node = transform.Find("Node").gameObject;

        //领取奖励
        _btnGet.onClick.AddListener(() =>
        {
            // Claims the node last passed to SetPanelInfo with a non-null value; the button is
            // hidden while no node is set.
            MilepostInfo.Instance.GetReward(_nodeInfo.type, User.Uid, _nodeInfo.index, null);
        });
    }

    public override void OnCreate()
    {
        _btnInvite.gameObject.SetActive(false);

        // The event's needMove flag decides whether the refreshed view scrolls.
        EventCenter.Instance.MilepostUpdate.AddListener((needMove) =>
        {
            _needMove = needMove;

            if(_isShowing)
            {
                OnShow();
            }
        });
    }

    public override void OnShow()
    {
        _isShowing = true;

        // Clears the panel and all selection before the rows refresh, so no stale node stays
        // highlighted.
        SetPanelInfo(null);

        if (!_init)
        {
            _listView.Clear();
            // Rows are added from the highest index down, so row MaxRow is added first and row 1
            // last.
            for (int i = Cfg.Milepost.MaxRow - 1; i >= 0; i--)//倒序插入
            {
                _dicMilepostInfo[i + 1] = _listView.AddItem<_MilepostRow>();
            }
            _init = true;
            // The first build always scrolls to the current row.
            _needMove = true;
        }

        RefreshNode();

        // Lines wait a frame because each node's LineStartPos is also set one frame after its
        // Refresh.
        _Scheduler.Instance.PerformInNextFrame(RefreshLine);       //划线
        if (_needMove)
        {
            // The list jumps to the top before Move animates toward the target.
            _listView.ScrollRect.verticalNormalizedPosition = 1;
            Move(()=> {
                SetCurrentPanel();
            });
        }
        else
        {
            SetCurrentPanel();
        }
    }

    public override void OnClose()
    {
        base.OnClose();

        _isShowing = false;
    }

    //设置面板信息
    private void SetCurrentPanel()
    {
        var info = GetMilestoneInfo();
        SetPanelInfo(info);
    }

    //面板是设置详细里程碑，还是第一个档位信息
    private cfg_milestone_desc GetMilestoneInfo()
    {
        // With null or at most one node info, the panel opens on index 1; when every task is done,
        // it opens on the index equal to the number of infos.
        var allInfos = MilepostInfo.Instance.GetAllNodeInfos();
        //如果没有完成任何一个档位，直接打开第一个档位信息
        if (allInfos == null || allInfos.Count <= 1)
        {
            return Cfg.Milepost.GetMilepostDescData(1, 1);
        }

        //如果所有档位全部完成,直接打开最后一个档位信息
        if (MilepostInfo.Instance.IsCurrentTaskCompleted())
        {
            return Cfg.Milepost.GetMilepostDescData(allInfos.Count, 1);
        }

        // Otherwise the first node that is incomplete or whose reward is still unclaimed is
        // chosen; if none qualifies, null clears the panel.
        for (int i = 0; i < allInfos.Count; i++)
        {
            var nodeInfo = allInfos[i];
            if (!MilepostInfo.Instance.IsNodeCompleted(nodeInfo.m_index) || nodeInfo.get_reward == 0)
            {
                return Cfg.Milepost.GetMilepostDescData(nodeInfo.m_index, 1);
            }
        }

        return null;
    }

    //刷新右侧面板信息
    public void SetPanelInfo(cfg_milestone_desc nodeInfo)
    {
        if (nodeInfo == null)
        {
            _txtTitle.text = "";
            _txtTask1.text = "";
            _txtTask2.text = "";
            _txtNum1.text = "";
            _txtNum2.text = "";
            _btnGet.gameObject.SetActive(false);
            _txtBtn.text = Lang.Get("领取奖励");

            //先把上次的展示状态去除
            for (int i = 0; i < 4; i++)
            {
                SetNull(i);
            }

            // Node keys start at 1, so 0 deselects every node.
            SetNode(0);
            return;
        }
        _nodeInfo = nodeInfo;

        //奖励需要固定四个位置
        var rewards = nodeInfo.reward.Split(',');
        // Rewards are id|count entries separated by commas; at most the first four fill slots 0 to
        // 3.
        for (int j = 0; j < rewards.Length && j < 4; j++)
        {
            SetReward(j, rewards[j]);
        }

        _txtTitle.text = nodeInfo.milestone_name;

        _btnGet.gameObject.SetActive(true);
        // Gives the reward flag: get_reward 1 means already claimed.
        var info = MilepostInfo.Instance.GetRookieNodeInfo(_nodeInfo);
        var infos = MilepostInfo.Instance.GetMissionInfos(_nodeInfo.index);

        // Fewer than two mission records means the milestone is not open: the first two config
        // tasks are listed as not started and the claim stays disabled.
        if (infos.Count < 2)
        {
            _btnGet.interactable = false;
            _txtBtn.text = Lang.Get("领取奖励");
            //任务
            var tasks = Cfg.Milepost.GetTaskById(_nodeInfo.index);
            var item1 = tasks[0];
            var item2 = tasks[1];

            _txtTask1.text = string.Format("·{0}", item1.desc);
            _txtTask2.text = string.Format("·{0}", item2.desc);

            //完成情况
            _txtNum1.text = Lang.Get("未开启");
            _txtNum1.color = _color;

            _txtNum2.text = Lang.Get("未开启");
            _txtNum2.color = _color;
        }
        else
        {
            // Only the first two missions are shown; claiming needs both finished and the reward
            // still unclaimed.
            var info1 = infos[0];
            var info2 = infos[1];
            var item1 = Cfg.Milepost.GetMilepostData(info1.tid);
            var item2 = Cfg.Milepost.GetMilepostData(info2.tid);
            bool canGetReward = info1.finished == 1 && info2.finished == 1 && info.get_reward == 0;
            _btnGet.interactable = canGetReward;
            _txtBtn.text = info.get_reward == 1 ? Lang.Get("已领取") : Lang.Get("领取奖励");
            //任务
            _txtTask1.text = string.Format("·{0}", item1.desc);
            _txtTask2.text = string.Format("·{0}", item2.desc);
            //完成情况
            if (item1.need_count == 0)
            {
                // A need_count of 0 means no counter, only done or not done; otherwise progress
                // reads do_number/need_count with the done count in red rich text, such as 3/5.
                _txtNum1.text = info1.finished == 1 ? Lang.Get("已完成") : Lang.Get("未完成");
            }
            else
            {
                string tempColor1 = info1.finished == 1 ? "00ff00ff" : "ff0000ff";
                _txtNum1.text = info1.finished == 1 ? Lang.Get("已完成") : $"<Color=#{tempColor1}>{info1.do_number}</Color>/{item1.need_count}";
            }
            if (item2.need_count == 0)
            {
                _txtNum2.text = info2.finished == 1 ? Lang.Get("已完成") : Lang.Get("未完成");
            }
            else
            {
                string tempColor2 = info2.finished == 1 ? "00ff00ff" : "ff0000ff";
                _txtNum2.text = info2.finished == 1 ? Lang.Get("已完成") : $"<Color=#{tempColor2}>{info2.do_number}</Color>/{item2.need_count}";
            }

            //颜色
            _txtNum1.color = info1.finished == 1 ? Color.green : _color;
            _txtNum2.color = info2.finished == 1 ? Color.green : _color;
        }


        // Highlights the node whose key equals this milestone index.
        SetNode(_nodeInfo.index);
    }

    //设置选中节点
    public void SetNode(int nodeId)
    {
        // Every cached node is told whether its key equals the new id, so at most the matching key
        // shows as selected.
        CurNodeId = nodeId;
        foreach (var item in DicMileNodes)
        {
            DicMileNodes[item.Key].SetSelect(item.Key == CurNodeId);
        }
    }

    //设置奖励
    private void SetReward(int index, string reward)
    {
        //可以领取
        _imgIcon[index].gameObject.SetActive(true);
        _imgQua[index].gameObject.SetActive(true);
        // Splits id|count; int.Parse throws on non-numeric text.
        int itemid = int.Parse(reward.Split('|')[0]);
        int count = int.Parse(reward.Split('|')[1]);
        var item = ItemForShow.Create(itemid, count);
        _txtName[index].text = item.GetName();
        _txtCount[index].text = "x" + item.GetCount();
        _imgIcon[index].sprite = item.GetIcon();

        _imgQua[index].color = _ColorConfig.GetQuaColorHSV(item.GetQua());
        _btnTips[index].interactable = true;
        // The tip handler captures this slot's index, item id and count.
        _btnTips[index].onClick.SetListener(() => {
            DialogManager.Show<_D_ItemTip>().OnShow(itemid, count,_btnTips[index].transform.position);
        });
    }
    //设置奖励空
    private void SetNull(int index)
    {
        _imgIcon[index].gameObject.SetActive(false);
        _imgQua[index].gameObject.SetActive(false);
        _txtName[index].text = "";
        _txtCount[index].text = "";
        _btnTips[index].interactable = false;
    }

    public void RefreshNode()
    {
        // Walks the newcomer config entries in order and refreshes each one whose row exists;
        // entry i is stored under key i+1 only the first time, so later refreshes reuse the same
        // node objects.
        var datas = Cfg.Milepost.GetNewcomerData();
        for (int i = 0; i < datas.Count; i++)
        {
            var info = datas[i];
            var row = Cfg.Milepost.GetRow(info.index);
            if (_dicMilepostInfo.ContainsKey(row))
            {
                //里程碑的节点信息
                var nodeInfo = MilepostInfo.Instance.GetRookieNodeInfo(info);
                MilepostState state = GetNodeState(nodeInfo);
                _dicMilepostInfo[row].Refresh(_node, info, state);
                if (!DicMileNodes.ContainsKey(i + 1))
                    DicMileNodes.Add(i + 1, _dicMilepostInfo[row].GetNode(Cfg.Milepost.GetPos(info.index)));
            }
        }
    }

    //划线
    public void RefreshLine()
    {
        // Draws a line from node k to node k+1 for each consecutive key pair, using node k+1's
        // state to pick the style.
        for (int i = 0; i < DicMileNodes.Keys.Count; i++)
        {
            if (DicMileNodes.ContainsKey(i + 2))
                DicMileNodes[i + 1].WriteLine(DicMileNodes[i + 1].LineStartPos, DicMileNodes[i + 2].LineStartPos, DicMileNodes[i + 2].State);
        }
    }

    //移动
    private void Move(System.Action callback)
    {
        // curRow = MaxRow - count + 1; MaxRow 10 with 3 node infos gives 8.
        int count = MilepostInfo.Instance.GetAllNodeInfos().Count;
        int curRow = Cfg.Milepost.MaxRow - count + 1;

        // Rows 1 to 4 scroll to the top and rows at MaxRow-3 or beyond scroll to the bottom;
        // otherwise the content moves to curRow * 115, capped by GetEnd, so row 5 gives 575.
        if (curRow <= 4)      //不需要移动
        {
            _listView.ScrollRect.DOVerticalNormalizedPos(1, 0.3f).OnComplete(() =>
            {
                if (callback != null)
                    callback();
            });
        }
        else if (curRow >= Cfg.Milepost.MaxRow - 3)       //移动到最下面
        {
            _listView.ScrollRect.DOVerticalNormalizedPos(0, 0.3f).OnComplete(() =>
            {
                if (callback != null)
                    callback();
            });
        }
        else    //移动到中间
        {
            float y = curRow * _detalH;
            if (y >= GetEnd())
            {
                y = GetEnd();
            }
            _contentTrans.DOLocalMoveY(y, 0.3f).OnComplete(() =>
            {
                if (callback != null)
                    callback();
            });
        }
    }

    //获取content最终的位置
    private float GetEnd()
    {
        // Uses a row pitch of _detalH plus 20: 10 rows, pivot y 1 and a 500-high view give 0 +
        // 1350 - 500 = 850; a negative result is clamped to 0.
        int count = _listView._listItems.Count;
        float y = _contentTrans.pivot.y;
        int detal = 20;
        float endPos = count * (_detalH + detal) * (y - 1) + count * (_detalH + detal) - _view.rect.height;
        if (endPos < 0)
        {
            endPos = 0;
        }
        return endPos;
    }

    //获取节点状态
    public MilepostState GetNodeState(P_RookieInfo node)
    {
        // No progress record means Locked, an unclaimed reward means Doing, a claimed one means
        // Completed, and any other value gives Default.
        if (node == null)
            return MilepostState.Locked;

        if (node.get_reward == 0)   //领奖
            return MilepostState.Doing;

        if (node.get_reward == 1)   //完成
            return MilepostState.Completed;

        return MilepostState.Default;
    }
}

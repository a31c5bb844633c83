/*
 * Runs a full-screen chat dialog with four channels: broadcast, world, state and system. Each
 * channel has its own scroll rect, ListView, list of raw P_Chat records and list of other-player
 * items. Chat events are routed into InitList, which adds a time separator when needed, picks the
 * item type from the sender, trims the list to MaxChatRecords rows, and then either scrolls to the
 * bottom or shows the new-message tip. The shared _channelType field drives switching, scrolling,
 * the tip, visibility checks and translation; channel value v uses array index v - 1. When
 * translation is enabled, visible other-player messages are queued for translation on show and on
 * drag, and translation events update the matching items.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class _D_Talk : Dialog
{
    #region 变量

    /// <summary>
    /// 综合，世界，状态 频道ScrollRect
    /// </summary>
    private ScrollRect[] _scrollRectList;

    /// <summary>
    /// Same index order as _scrollRectList: 0 broadcast, 1 world, 2 state, 3 system, matching
    /// ChatUiChannelType value i + 1.
    /// </summary>
    private RectTransform[] _contentRectList;
    /// <summary>
    /// SetTip moves the bottom offset of these viewports, and WatchChatLog and IsVisible read their
    /// heights.
    /// </summary>
    private RectTransform[] _viewPortRectList;

    /// <summary>
    /// 消息Item父节点
    /// </summary>
    private Transform _myMsg;

    private Transform _otherMsg;
    private Transform _sysMsg;
    private Transform _timeMsg;

    private Button _settingBtn;
    private Button[] _channelBtns;
    private Button _tipBtn;
    
    private string _langCode;

    /// <summary>
    /// The cap counts every row in a ListView, so time separators use up slots as well as messages.
    /// </summary>
    private const int MaxChatRecords = 30;
    /// <summary>
    /// Working counter used only by InitList, which resets it from the target list's ItemCount on
    /// each call.
    /// </summary>
    private int _chatRecordNum;

    /// <summary>
    /// Slack added to the content's y in WatchChatLog; at 0 the check has no margin.
    /// </summary>
    private const int Distance = 0;
    
    /// <summary>
    /// Set once in OnCreate from GlobalUtils.GetIsOversea; every translation path returns early
    /// when it is false.
    /// </summary>
    private bool _enableTrans;

    #endregion

    #region 初始化
    
    /// <summary>
    /// One ListView per channel, in the same index order as the rect arrays.
    /// </summary>
    private ListView _listView1;
    private ListView _listView2;
    private ListView _listView3;
    private ListView _listView4;

    /// <summary>
    /// Other-player items that are still in the matching ListView; InitList adds to these and its
    /// trim loop removes from them, so translation events only reach rows that still exist.
    /// </summary>
    private List<ChatOtherItem> _listOther1;
    private List<ChatOtherItem> _listOther2;
    private List<ChatOtherItem> _listOther3;
    private List<ChatOtherItem> _listOther4;
    
    private Color _selectColor = Color.white;
    /// <summary>
    /// Button text colours for the selected and unselected channel tabs, applied in
    /// DoChannelSwitch.
    /// </summary>
    private Color _unSelectColor = new Color(0.2f, 0.6f, 0.8f);

    private Sprite _selectImg;
    private Sprite _unSelectImg;

    private const int _channelSum = 4;

    private GameObject _sysTipGo;
    /// <summary>
    /// Timestamp of the newest system message counted as seen. It is loaded per uid in OnCreate,
    /// saved in OnDestroy and compared with incoming ts in CheckSysNew.
    /// </summary>
    private long _lastSysTime;

    public override bool IsFullScreen()
    {
        return true;
    }
    
    /// <summary>
    /// Captured in OnCreate so that OnDestroy writes to the same PlayerPrefs key it read from.
    /// </summary>
    private int _uid;

    /// <summary>
    /// Looks up children by fixed hierarchy paths. The four per-channel arrays must keep the same
    /// order, because every loop pairs index i with channel i + 1.
    /// </summary>
    protected override void InitRef()
    {
        _settingBtn = transform.Find<Button>("Title/Btn_blocklist");
        _noticeGo = transform.Find<GameObject>("Notice");

        string broadCastListPath = "MainBroadcast/Viewport/Content";
        string worldListPath = "MainWorld/Viewport/Content";
        string stateListPath = "MainState/Viewport/Content";
        string sysListPath = "MainSys/Viewport/Content";
        // All item templates are taken from the state list's content and are shared as models by
        // all four ListViews.
        _myMsg = transform.Find<Transform>(stateListPath + "/ListItemModelMe");
        _otherMsg = transform.Find<Transform>(stateListPath + "/ListItemModelOther");
        _sysMsg = transform.Find<Transform>(stateListPath + "/ListItemModelSys");
        _timeMsg = transform.Find<Transform>(stateListPath + "/ListItemModelTime");

        _contentRectList = new[]
        {
            transform.Find<RectTransform>(broadCastListPath),
            transform.Find<RectTransform>(worldListPath),
            transform.Find<RectTransform>(stateListPath),
            transform.Find<RectTransform>(sysListPath)
        };
        _viewPortRectList = new[]
        {
            transform.Find<RectTransform>("MainBroadcast/Viewport"),
            transform.Find<RectTransform>("MainWorld/Viewport"),
            transform.Find<RectTransform>("MainState/Viewport"),
            transform.Find<RectTransform>("MainSys/Viewport")
        };


        _tipBtn = transform.Find<Button>("StateTip");

        // The notice board object is only refreshed and shown while the state channel is selected.
        _sendsPanel = new _TalkSend(transform.Find("InputPanel"));
        _boardPanel = new _TalkMsgBoard(transform);
        _channelBtns = new[]
        {
            transform.Find<Button>("Channel/Broadcast"),
            transform.Find<Button>("Channel/World"),
            transform.Find<Button>("Channel/State"),
            transform.Find<Button>("Channel/Sys"),
        };

        _scrollRectList = new[]
        {
            transform.Find<ScrollRect>("MainBroadcast"),
            transform.Find<ScrollRect>("MainWorld"),
            transform.Find<ScrollRect>("MainState"),
            transform.Find<ScrollRect>("MainSys")
        };

        _selectImg = JDResources.Load<Sprite>("Button/btn_734");
        _unSelectImg = JDResources.Load<Sprite>("Button/btn_735");

        // Unread marker on the system channel button, switched on and off by CheckSysNew and
        // DoChannelSwitch.
        _sysTipGo = transform.Find<GameObject>("Channel/Sys/Image");
         
    }

    /// <summary>
    /// Reads the content rects and templates found in InitRef to build the lists, then wires
    /// buttons and events and loads the last-seen system time.
    /// </summary>
    protected override void OnCreate()
    {
        _enableTrans = GlobalUtils.GetIsOversea();
        _langCode = LangManager.GetCurrentLangCode();
        // Each channel gets its own ListView over its content rect; the system list starts from
        // the system template and adds only the time template.
        _listView1 = ListView.Create<ChatMeItem>(null, _contentRectList[0], _myMsg.gameObject);
        _listView1.AddItemModel<ChatOtherItem>(_otherMsg.gameObject);
        _listView1.AddItemModel<ChatTimeItem>(_timeMsg.gameObject);
        _listOther1 = new List<ChatOtherItem>(8);
        
        _listView2 = ListView.Create<ChatMeItem>(null, _contentRectList[1], _myMsg.gameObject);
        _listView2.AddItemModel<ChatOtherItem>(_otherMsg.gameObject);
        _listView2.AddItemModel<ChatSysItem>(_sysMsg.gameObject);
        _listView2.AddItemModel<ChatTimeItem>(_timeMsg.gameObject);
        _listOther2 = new List<ChatOtherItem>(8);
        
        _listView3 = ListView.Create<ChatMeItem>(null, _contentRectList[2], _myMsg.gameObject);
        _listView3.AddItemModel<ChatOtherItem>(_otherMsg.gameObject);
        _listView3.AddItemModel<ChatSysItem>(_sysMsg.gameObject);
        _listView3.AddItemModel<ChatTimeItem>(_timeMsg.gameObject);
        _listOther3 = new List<ChatOtherItem>(8);
        
        _listView4 = ListView.Create<ChatSysItem>(null, _contentRectList[3], _sysMsg.gameObject);
        _listView4.AddItemModel<ChatTimeItem>(_timeMsg.gameObject);
        _listOther4 = new List<ChatOtherItem>(8);
        
        for (int i = 0; i < _scrollRectList.Length; i++)
        {
            // Each scroll rect passes its own channel (a fresh local per iteration), so
            // drag-triggered translation walks the dragged channel's items.
            ChatUiChannelType channel = (ChatUiChannelType)i + 1;
            _scrollRectList[i].onValueChanged.AddListener(v=>TransByDrag(v,channel));
        }



        // When a translation finishes, the current channel scrolls to the bottom one frame later.
        AddEvent(EventCenter.Instance.TransFinish, () =>
        {
            StartCoroutine(JumpToBottomNextFrame());
        });

        _settingBtn.onClick.AddListener(() =>
        {
            AudioManager.Instace.PlaySound(AudioType.UI, 9);
            DialogManager.Show<_D_ChatSetting>().OnShow();
        });

        // JumpToBottom also hides the tip, so one click both scrolls and dismisses it.
        _tipBtn.onClick.SetListener(() => { StartCoroutine(JumpToBottomNextFrame()); });

        // type is a new local on each iteration, so each button's lambda keeps its own channel;
        // capturing i would give every button the loop's final value.
        for (int i = 0; i < _channelSum; i++)
        {
            ChatUiChannelType type = (ChatUiChannelType)i + 1;
            _channelBtns[i].onClick.SetListener(() => OnClickChannelBtn(type));
        }

        AddEvent(EventCenter.Instance.TranslateMsgId, SetChatItemTranslate);
        AddEvent(EventCenter.Instance.TranslateMsgIdFinish, SetChatItemTranslateFinish);
        AddEvent(EventCenter.Instance.LeagueChange, () =>
        {
            // When player info is missing or league_id equals 1, the view falls back to the world
            // channel and broadcasts that. The UI is only switched while the dialog is showing;
            // otherwise OnShow applies it later.
            if (Singleton<PlayerInfo>.Instance.Info == null || Singleton<PlayerInfo>.Instance.Info.league_id == 1)
            {
                _channelType = ChatUiChannelType.World;
                EventCenter.Instance.ChannelSwitch.Broadcast((int)_channelType);
                if (IsShowing)
                    DoChannelSwitch();
            }
        });  
        //状态频道清空
        AddEvent(EventCenter.Instance.ClaerStateCHanenel, ClearState);

        // Cross-type messages are dropped. One message can land in two lists: state messages of
        // the two relocate types and the enough-move-attack type go to both the state list and the
        // system list.
        AddEvent(EventCenter.Instance.Chat, data =>
        {
            if (data.mtype == (int)ChatType.Cross)
            {
                return;
            }
            // msg is rewritten in place before routing, so every list receives the same processed
            // text.
            data.msg = GlobalUtils.SolveLine(data.msg);
            if (data.channel == ChatChannel.Broadcast)
            {
                InitList(_chatList1, data, ChatUiChannelType.Breadcast);
            }

            // The world list takes messages whose channel value is 3.
            if (data.channel == 3)
            {
                InitList(_chatList2, data, ChatUiChannelType.World);
            }

            if (data.channel == ChatChannel.State)
            {
                InitList(_chatList3,data,ChatUiChannelType.State);
            }

            if (data.channel == ChatChannel.System || (data.channel == ChatChannel.State && (data.mtype == (int)ChatType.ChatIdAttackRelocate || 
                                                                                                          data.mtype == (int)ChatType.ChatIdDefendRelocate || 
                                                                                                          data.mtype == (int)ChatType.ChatIdEnoughMoveAttack)))
            {
                InitList(_chatList4,data,ChatUiChannelType.Sys);
            }
        });

        _uid = User.Uid;
        // The key is the uid followed by Talk_Sys_Time, e.g. uid 1001 gives 1001Talk_Sys_Time, so
        // each account keeps its own value; the default is 0.
        _lastSysTime = PlayerPrefs.GetInt(_uid+"Talk_Sys_Time", 0);

        // Stays hidden until CheckSysNew sees a system message newer than _lastSysTime.
        _sysTipGo.SetActive(false);
    }
    
    #endregion
    
    #region 聊天消息列表

    /// <summary>
    /// Raw records per channel in arrival order; InitList reads the last one's ts for the time-gap
    /// check, and ClearState empties the state list.
    /// </summary>
    private List<P_Chat> _chatList1 = new List<P_Chat>(16);
    private List<P_Chat> _chatList2 = new List<P_Chat>(16);
    private List<P_Chat> _chatList3 = new List<P_Chat>(16);
    private List<P_Chat> _chatList4 = new List<P_Chat>(16);

    /// <summary>
    /// Adds one message to one channel. A uid of 0 gives a system row; the player's own uid gives
    /// an own row, or a system row if it came on the system channel; any other uid gives an
    /// other-player row that is also tracked for translation.
    /// </summary>
    private void InitList(List<P_Chat> chatList, P_Chat data, ChatUiChannelType type)
    {
        //消息的 来源
        int msgChannel;

        if (data.uid == 0)
        {
            //系统消息
            msgChannel = 1;
        }
        else if (data.uid == User.Uid)
        {
            if (data.channel == ChatChannel.System)
            {
                msgChannel = 1;
            }
            else
            {
                //自己
                msgChannel = 0;
            }
        }
        else
        {
            //别人消息
            msgChannel = -1;
        }

        // Falls back to the broadcast list when type matches no case.
        ListView list = _listView1;
        List<ChatOtherItem> listOther = _listOther1;
        switch (type)
        {
            case ChatUiChannelType.Breadcast:
                list = _listView1;
                listOther = _listOther1;
                break;
            case ChatUiChannelType.World:
                list = _listView2;
                listOther = _listOther2;
                break;
            case ChatUiChannelType.State:
                list = _listView3;
                listOther = _listOther3;
                break;
            case ChatUiChannelType.Sys:
                list = _listView4;
                listOther = _listOther4;
                break;
        }

        // Starts from the rows this list already holds, so the while loop below keeps it at
        // MaxChatRecords. chatList is not trimmed: only its last entry's ts is read.
        _chatRecordNum = list.ItemCount;
        //大于10分钟展示一条时间
        if (chatList.Count > 0 && data.ts - chatList[chatList.Count -1].ts > 600)
        {
            // Example: last ts 1000, new ts 1601 gives a gap of 601, so a time row is inserted
            // first; a new ts of 1600 gives exactly 600 and no separator.
            list.AddItem<ChatTimeItem>().Refresh(data);
            _chatRecordNum ++;
        }
        // Added only after the gap check, so the comparison is against the previous message rather
        // than this one.
        chatList.Add(data);

        switch (msgChannel)
        {
            case 1:
                list.AddItem<ChatSysItem>().RefreshAsSys(data);
                // CheckSysNew returns early unless the message came on the system channel, so
                // uid-0 rows on other channels leave the marker alone.
                CheckSysNew(data);
                break;
            case 0:
                list.AddItem<ChatMeItem>().Refresh(data);
                break;
            case -1:
                var other = list.AddItem<ChatOtherItem>();
                other.Refresh(data, _langCode, _enableTrans);
                listOther.Add(other);
                break;
        }
        
        //如果对话框打开
        if (gameObject.activeInHierarchy)
        {
            //自己则滚动到最后
            if (msgChannel == 0)
            {
                StartCoroutine(JumpToBottomNextFrame());
                SetTip(false);
            }
            //不是自己 向上看超过一定距离则提示
            else if (!WatchChatLog())
            {
                StartCoroutine(JumpToBottomNextFrame());
                SetTip(false);
            }
            else
            {
                // The player has scrolled back through history, so the position is kept and the
                // tip button is shown instead.
                SetTip(true);
            }
        }
        _chatRecordNum++;
        

        //最大记录条数
        
        while (_chatRecordNum > MaxChatRecords)
        {
            // The cast yields null for time, own and system rows, which are not tracked in
            // listOther.
            ChatOtherItem m = list._listItems[0] as ChatOtherItem;
            if (m != null)
            {
                listOther.Remove(m);
            }
            _chatRecordNum --;
            list.RemoveItemAt(0);
        }
    }
    #endregion

    #region 操作

    /// <summary>
    /// Only the current channel's viewport changes: showing the tip sets its bottom offset to 50
    /// and hiding it sets 0, and the tip button is toggled to match.
    /// </summary>
    private void SetTip(bool isShow)
    {
        for (int i = 0; i < _viewPortRectList.Length; i++)
        {
            if ((int) _channelType == i + 1)
            {
                _viewPortRectList[i].offsetMin = isShow == true
                    ? new Vector2(_viewPortRectList[i].offsetMin.x, 50)
                    : new Vector2(_viewPortRectList[i].offsetMin.x,  0);
                _tipBtn.gameObject.SetActive(isShow);
            }
        }
    }
    
    //频道切换
    private void DoChannelSwitch()
    {

        // Applies _channelType to the UI in this order: system read state, notice board, active
        // scroll rect, scroll to bottom on the next frame, then button styles.
        if (_channelType == ChatUiChannelType.Sys)
        {
            // Opening the system channel counts everything up to the current server time as seen.
            _lastSysTime = TimeManager.ServerTimestamp;
            _sysTipGo.SetActive(false);
        }

        if (_channelType == ChatUiChannelType.State)
        {
            _noticeGo.SetActive(true);
            _boardPanel.Refresh();
        }
        else
        {
            _noticeGo.SetActive(false);
        }
        
        for (int i = 0; i < _scrollRectList.Length; i++)
        {
            if ((int)_channelType == i + 1)
            {
                _scrollRectList[i].gameObject.SetActive(true);
            }
            else
            {
                _scrollRectList[i].gameObject.SetActive(false);
            }
        }

        // Runs one frame later, after the scroll rect above has been activated.
        StartCoroutine(JumpToBottomNextFrame());
        
        for (int i = 0; i < 4; i++)
        {
            if (i + 1 == (int)_channelType)
            {
                _channelBtns[i].GetComponentInChildren<Text>().color = _selectColor;
                _channelBtns[i].GetComponent<Image>().sprite = _selectImg;
            }
            else
            {
                _channelBtns[i].GetComponentInChildren<Text>().color = _unSelectColor;
                _channelBtns[i].GetComponent<Image>().sprite = _unSelectImg;
            }
        }


    }
    
    private void OnClickChannelBtn(ChatUiChannelType type)
    {
        AudioManager.Instace.PlaySoundOfNormalBtn();
        // _channelType is set after the alliance check, so a refused State click keeps the shown
        // channel.
        if (type == ChatUiChannelType.State && Singleton<PlayerInfo>.Instance.Info.league_id <= 1)
        {
            MessageManager.Show(Lang.Get("使用联盟频道前请先加入联盟"));
            return;
        }
        _channelType = type;
        DoChannelSwitch();
        // Broadcast only after the UI has switched, carrying the channel's int value.
        EventCenter.Instance.ChannelSwitch.Broadcast((int)type);
    }

    /// <summary>
    /// 下一帧滚动
    /// </summary>
    /// <returns></returns>
    private IEnumerator JumpToBottomNextFrame()
    {
        // Skips one frame before setting the scroll position.
        yield return null;
        JumpToBottom();
    }

    /// <summary>
    /// 判断玩家查看距离
    /// </summary>
    private bool WatchChatLog()
    {
        // Only the current channel's rects are compared. Example: content 1200, viewport 800,
        // scroll room 400; a content y of 410 returns false (auto-scroll), while 300 returns true
        // (show the tip). It also returns false when no channel matches.
        for (int i = 0; i < 4; i++)
        {
            if ((int) _channelType == i + 1)
            {
                if (_contentRectList[i].rect.height - _viewPortRectList[i].rect.height < _contentRectList[i].localPosition.y + Distance)
                {
                    return false;
                }

                return true;
            }
        }

        return false;
    }
    private void JumpToBottom()
    {
        for (int i = 0; i < _scrollRectList.Length; i++)
        {
            if ((int) _channelType == i + 1)
            {
                // In a Unity ScrollRect, a verticalNormalizedPosition of 0 is the bottom and 1 is
                // the top.
                _scrollRectList[i].verticalNormalizedPosition = 0;
            }
        }
        SetTip(false);
    }
    /// <summary>
    /// 滚动到最下
    /// </summary>
    private void JumpToBottomAll()
    {
        // Resets every channel, not just the current one, and removes each viewport's tip offset.
        for (int i = 0; i < _scrollRectList.Length; i++)
        {
            _scrollRectList[i].verticalNormalizedPosition = 0;
            _viewPortRectList[i].offsetMin = new Vector2(_viewPortRectList[i].offsetMin.x,  0);
        }
        SetTip(false);

    }
    #endregion

    #region 外部接口 & 构造
    
    /// <summary>
    /// Current channel, World by default; its int value minus one indexes every per-channel array.
    /// </summary>
    public ChatUiChannelType _channelType = ChatUiChannelType.World;

    /// <summary>
    /// 发送输入框
    /// </summary>
    public _TalkSend _sendsPanel;
    
    /// <summary>
    /// Order: the input panel gets the channel, all lists reset to the bottom, visible messages are
    /// queued for translation, then DoChannelSwitch applies the channel UI.
    /// </summary>
    public void OnShow()
    {
        _sendsPanel.OnShow((int)_channelType);
        JumpToBottomAll();
        if (_enableTrans)
            TranlateList();
        DoChannelSwitch();
    }

    /// <summary>
    /// Rebuilds all four content layouts immediately rather than waiting for Unity's deferred
    /// layout pass.
    /// </summary>
    public void RefreshLayout()
    {
        for (int i = 0; i < _contentRectList.Length; i++)
        {
            LayoutRebuilder.ForceRebuildLayoutImmediate(_contentRectList[i]);
        }
    }

    public _D_Talk()
    {
    }

    /// <summary>
    /// While the system channel is open, each system message is marked seen at its ts. Otherwise
    /// the marker shows only for messages newer than _lastSysTime; e.g. with a saved time of 500, a
    /// message at ts 400 hides it.
    /// </summary>
    private void CheckSysNew(P_Chat chat)
    {
        if (chat.channel != ChatChannel.System)
        {
            return;
        }
        
        if (_channelType == ChatUiChannelType.Sys)
        {
            _sysTipGo.SetActive(false);
            _lastSysTime = chat.ts;
        }
        else
        {
            if (chat.ts > _lastSysTime)
            {
                _sysTipGo.SetActive(true);
            }
            else
            {
                _sysTipGo.SetActive(false);
            }
        }
    }

    public override void OnDestroy()
    {
        // Writes to the uid key that OnCreate read, before the base cleanup runs.
        PlayerPrefs.SetInt(_uid+"Talk_Sys_Time", (int)_lastSysTime);
        base.OnDestroy();
    }

    #endregion

    #region 翻译

    /// <summary>
    /// Broadcast, World and State items react to translation events.
    /// </summary>
    private void SetChatItemTranslate(int msgId)
    {
        // Scans every item instead of stopping at the first match, so all rows sharing this msgid
        // get marked; the system list is not searched.
        for (int i = 0; i < _listOther1.Count; i++)
        {
            if (_listOther1[i].GetChatItemMsgId() == msgId)
            {
                _listOther1[i].TranslateId();
            }
        }

        for (int i = 0; i < _listOther2.Count; i++)
        {
            if (_listOther2[i].GetChatItemMsgId() == msgId)
            {
                _listOther2[i].TranslateId();
            }
        }

        for (int i = 0; i < _listOther3.Count; i++)
        {
            if (_listOther3[i].GetChatItemMsgId() == msgId)
            {
                _listOther3[i].TranslateId();
            }
        }
    }

    /// <summary>
    /// Same lookup as SetChatItemTranslate, but ends the translation state on each matching row.
    /// </summary>
    private void SetChatItemTranslateFinish(int msgId)
    {
        for (int i = 0; i < _listOther1.Count; i++)
        {
            if (_listOther1[i].GetChatItemMsgId() == msgId)
            {
                _listOther1[i].TransFinishId();
            }
        }   
        
        for (int i = 0; i < _listOther2.Count; i++)
        {
            if (_listOther2[i].GetChatItemMsgId() == msgId)
            {
                _listOther2[i].TransFinishId();
            }
        }

        for (int i = 0; i < _listOther3.Count; i++)
        {
            if (_listOther3[i].GetChatItemMsgId() == msgId)
            {
                _listOther3[i].TransFinishId();
            }
        }
    }
    
    /// <summary>
    /// Rebuilds the shared _msgNeedTrans map from the current channel's on-screen other-player
    /// messages and requests them all in one TranslateMsgList call.
    /// </summary>
    private void TranlateList()
    {
        if (!_enableTrans)
        {
            return;
        }
        // Cleared first, so requests from an earlier show do not carry over.
        Uinfo.Instance.Chat._msgNeedTrans.Clear();
        List<ChatOtherItem> _listOther;
        if (_channelType == ChatUiChannelType.Breadcast)
        {
            _listOther = _listOther1;
        }
        else if(_channelType == ChatUiChannelType.World)
        {
            _listOther = _listOther2;
        }else if (_channelType == ChatUiChannelType.State)
        {
            _listOther = _listOther3;
        }
        else
        {
            _listOther = _listOther4;
        }
        
        for (int i = 0; i < _listOther.Count; i++)
        {
            ChatOtherItem item = _listOther[i];
            P_Chat msg = item.msg;

            if (Cfg.Lang.BothAutoTrans(msg.lang, _langCode)
                && item.msg.MsgTypeNeedTranslate()
                && IsVisible(item))
            {
                // Only messages with no data, or data type 0, are queued; ContainsKey keeps each
                // msgid at most once.
                if (msg.data == null || msg.data.type == 0)
                {
                    if (!Uinfo.Instance.Chat._msgNeedTrans.ContainsKey(msg.msgid))
                    {
                        Uinfo.Instance.Chat._msgNeedTrans.Add(msg.msgid, item.msg);
                    }
                }
            }
        }
        
        Uinfo.Instance.Chat.TranslateMsgList(_langCode);
    }
    /// <summary>
    /// 当前这条信息是否被看见
    /// </summary>
    /// <returns></returns>
    private bool IsVisible(ChatOtherItem item)
    {
        // Adds the item's local y to the content's local y to get its offset from the viewport
        // top. Visible means strictly between 0 and minus the viewport height; e.g. viewport 800,
        // content y 300, item y -500 gives -200, which is visible.
        for (int i = 0; i < 4; i++)
        {
            if ((int)_channelType == i + 1)
            {
                float pos = item.transform.localPosition.y + _contentRectList[i].localPosition.y;
                
                if (pos < 0)
                {
                    if (pos > -_viewPortRectList[i].rect.height)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        return false;
    }

    /// <summary>
    /// Called on every scroll change of a channel's scroll rect, for that channel; the scroll
    /// vector is not used. Each qualifying message is requested on its own.
    /// </summary>
    private void TransByDrag(Vector2 v,ChatUiChannelType channel)
    {
        if (!_enableTrans)
        {
            return;
        }
        
        // The system channel, and any value not matched above, uses _listOther4.
        List<ChatOtherItem> _listOther = channel == ChatUiChannelType.Breadcast ? _listOther1
            : channel == ChatUiChannelType.World ? _listOther2
            : channel == ChatUiChannelType.State ? _listOther3 : _listOther4;
        for (int i = 0; i < _listOther.Count; i++)
        {
            ChatOtherItem item = _listOther[i];

            // Skips a translated, in-flight or map message and goes on with the next one.
            if (item.msg.translated
                || item.msg.translating
                || item.msg.mtype == (int) ChatType.Map)
            {
                continue;
            }

            if (Cfg.Lang.BothAutoTrans(item.msg.lang, _langCode)
                && item.msg.MsgTypeNeedTranslate()
                && IsVisible(item))
            {

                Uinfo.Instance.Chat.TranslateOneMsg(item.msg,_langCode);
            }
        }
    }
    #endregion

    #region 重构

    private GameObject _noticeGo;
    private _TalkMsgBoard _boardPanel;

    /// <summary>
    /// 打开并显示X,Y坐标的聊天框
    /// </summary>
    /// <param name="pos"></param>
    public void OnShowWithCoord(Vector2 pos)
    {
        // OnShow runs first, then the input is filled with the coordinates, e.g. pos (12, 34)
        // gives [12,34].
        OnShow();
        _sendsPanel.SetInputText(string.Format("[{0},{1}]", pos.x, pos.y));
    }

    /// <summary>
    /// Empties the state view, its translation targets and its raw records together; with no
    /// records left, the next state message gets no time separator.
    /// </summary>
    private void ClearState()
    {
        _listView3.Clear();
        _listOther3.Clear();
        _chatList3.Clear();
    }
#endregion 重构
}

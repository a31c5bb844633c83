/*
 * Runs a full-screen mail dialog with two tabs: tab 0 lists system mail (class 1) and tab 1 lists
 * normal mail (class 2), and GetNowMailClass and OnTabSwitch convert between the two numberings.
 * OnShow picks the starting tab, shows or hides the warning overlay, and rebuilds both lists only
 * while _dirty is set. After that, event listeners update single items, red points and the bottom
 * buttons in place. The warning overlay passes clicks to whatever lies beneath it and passes drags
 * to the visible tab's scroll rect, so the list can still be used while the overlay is showing.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[NeedDialog]
public class _D_Email : DialogWithTabs
{
    public override DialogDestroyPattern DestroyPattern{
        get { return DialogDestroyPattern.DelayGroup; }
    }
    public override bool IsFullScreen(){ return true;}

    Transform _rootsys;
    Transform _rootnormal;

    Text _textSysUnread;
    Text _textNormalUnread;
    GameObject _sysRedPoint;
    GameObject _normalRedPoint;

    Button _btnDeleteAll;
    Button _btnGetAllReward;
    Button _btnReadAll;

    Button _btnTab1;
    TabViewBase _tab1;
    Button _btnTab2;
    TabViewBase _tab2;

    ListView _listViewSys;
    ListView _listViewNormal;
    /// <summary>
    /// Indexed by tab number, so the system content must come first and the normal content second.
    /// </summary>
    _OpenlistEffect[] _openlistEffects;

    /// <summary>
    /// Fade time in seconds used when the warning overlay is dismissed.
    /// </summary>
    float _tweenTime = 0.2f;

    protected override void InitRef()
    {
        _btnDeleteAll = cuh.Button("ButtonDeleteAll");
        _btnReadAll = cuh.Button("ButtonReadAll");
        _btnGetAllReward = cuh.Button("ButtonGetAllReward");
        _textSysUnread = cuh.Text("TextSysUnread");
        _textNormalUnread = cuh.Text("TextNormalUnread");
        _sysRedPoint = transform.Find("Btn_Tap/Btn_Tab1/Nub").gameObject;
        _normalRedPoint = transform.Find("Btn_Tap/Btn_Tab2/Nub").gameObject;
        _rootsys = cuh.Get<Transform>("List_System");
        _rootnormal = cuh.Get<Transform>("List_Normal");

        _btnTab1 = cuh.Button("Btn_Tab1");
        _tab1 = cuh.Transform("Tab_1").gameObject.AddBehaviour<TabViewBase>();
        _btnTab2 = cuh.Button("Btn_Tab2");
        _tab2 = cuh.Transform("Tab_2").gameObject.AddBehaviour<TabViewBase>();
        _openlistEffects = new _OpenlistEffect[]{
            new _OpenlistEffect(transform.Find<Transform>("Tab_1/List_System/Viewport/ContentSys",true),0.04f),
            new _OpenlistEffect(transform.Find<Transform>("Tab_2/List_Normal/Viewport/Content_1",true),0.04f),
        };

        _btnTip = transform.Find<Button>("Tips",true);
        _textTip = transform.Find<JDText>("Tips/Main/Text/Text", true);
        _tips = transform.Find<GameObject>("Tips", true);
        _canvasGroupTips = transform.Find<CanvasGroup>("Tips", true);
        // The Tips object must carry an EventTrigger; otherwise the listener registrations below
        // fail.
        var trigger = _tips.GetComponent<EventTrigger>();
        AddTriggersListener(trigger, EventTriggerType.PointerClick, OnClick);
        AddTriggersListener(trigger, EventTriggerType.BeginDrag, BeginDrag);
        AddTriggersListener(trigger, EventTriggerType.Drag, OnDrag);
        AddTriggersListener(trigger, EventTriggerType.EndDrag, EndDrag);
    }
    /// <summary>
    /// Wraps a typed callback in a trigger entry. The `as` cast passes null to the callback if the
    /// event data is not pointer data.
    /// </summary>
    void AddTriggersListener(EventTrigger trigger, EventTriggerType eventID, Action<PointerEventData> callback)
    {
        // Entry的类型只能是EventTriggerType eventID
        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = eventID;
        // 把需要传递的参数在创建监听事件时直接储存在闭包内即可，它将会自己维护好。
        entry.callback.AddListener((data) => { callback(data as PointerEventData); });
        trigger.triggers.Add(entry);
    }
    protected override void OnCreate()
    {
        base.OnCreate();

        RegisterTab(_tab1,_btnTab1);
        RegisterTab(_tab2,_btnTab2);

        _listViewSys = ListView.Create<_MailListItem>(_rootsys);
        _listViewNormal = ListView.Create<_MailListItem>(_rootnormal);
        // Array order matches _tabindex, so the drag handlers index it directly. It can only be
        // built after both list views exist.
        _scrollRects = new ScrollRect[]{_listViewSys.ScrollRect,_listViewNormal.ScrollRect};

        InitEventListener();

        _btnDeleteAll.onClick.AddListener(() =>
        {
            var str = Lang.Get("是否删除所有已读邮件？");

            var alert = Alert.YesNo(str);
            alert.SetYesCallback(() =>
            {
                // The tab is read when Yes is pressed, so the class deleted is that of the tab
                // shown at that moment.
                int mailClass = GetNowMailClass();
                Game.Instance.AudioManager.PlaySound(AudioType.SE_CTRL, 20);
                alert.Close();
                Uinfo.Instance.Mail.DeleteAll(mailClass);
            });
        });
        _btnReadAll.onClick.AddListener(() =>
        {
            var mailClass = GetNowMailClass();
            // ReadAll is called only when the current class still has unread mail.
            if(Uinfo.Instance.Mail.HasAllMailsRead(mailClass))
            {
                return;
            }
            Uinfo.Instance.Mail.ReadAll(mailClass);
        });

        helpType = HelpType.Mail;

        _btnTip.onClick.AddListener(() =>{
            // Fades the overlay out, then deactivates it. RefreshTips sets alpha back to 1
            // whenever it shows the overlay again.
            _canvasGroupTips.DOFade(0, _tweenTime).OnComplete(() =>
            {
                _btnTip.gameObject.SetActive(false);
            });
        });
        
        _btnGetAllReward.onClick.AddListener(() =>
        {
            var mailClass = GetNowMailClass();
            // Uses the same check that SetBtns uses to decide whether this button is visible at
            // all.
            if(Singleton<MailInfo>.Instance.HasRewardCanGet(mailClass,false))
            {
                Singleton<MailInfo>.Instance.GetAllReward(mailClass);
            }
        });
    }

    void InitEventListener()
    {
        // NewMailRead is subscribed twice, here and below, so both RefreshMailRedPoint and
        // SetMailItemReadState run on each read.
        AddEvent<int>(EventCenter.Instance.NewMailRead, RefreshMailRedPoint);
        AddEvent<int>(EventCenter.Instance.MailDelete,RefreshMailList);
        // A new mail rebuilds both lists without the entry effect, then updates the red points and
        // the buttons for the current tab.
        AddEvent<P_Mail>(EventCenter.Instance.NewMail, (mail) => {
            RefreshMailRedPoint(0);
            RefreshMail(false);
            SetBtns(GetNowMailClass());
        });
        AddEvent<int,int>(EventCenter.Instance.DelAllMail, OnDelAllMailEvent);
        AddEvent<int>(EventCenter.Instance.ReadAllMail,OnReadAllMailEvent);
        AddEvent<int>(EventCenter.Instance.MailPrizeGain, SetMailItemRewardState);

        AddEvent(EventCenter.Instance.MailPrizeGainAll,OnAllMailRewardGetEvent);
        AddEvent<int>(EventCenter.Instance.NewMailRead,SetMailItemReadState);
        // This second ReadAllMail handler ignores the event's class and marks the items of the
        // current tab.
        AddEvent<int>(EventCenter.Instance.ReadAllMail,SetAllMailItemReadState);

        AddEvent<int>(EventCenter.Instance.LockMail,OnLockMailEvent);
        AddEvent<int>(EventCenter.Instance.UnlockMail,OnUnlockMailEvent);

        AddEvent(EventCenter.Instance.UpdateSoldierNum, ()=>
        {
            SetBtns(GetNowMailClass());
        });
    }
    /// <summary>
    /// Unlocking and locking both call the same item refresh and differ only in the sound played.
    /// </summary>
    void OnUnlockMailEvent(int mid)
    {
        FindMailItem(mid, (_MailListItem item) =>
        {
            item.SetPermanentProtectState();
        });
        Game.Instance.AudioManager.PlaySound(AudioType.SE_CTRL, 28);
    }
    void OnLockMailEvent(int mid)
    {
        FindMailItem(mid, (_MailListItem item) =>
        {
            item.SetPermanentProtectState();
        });
        Game.Instance.AudioManager.PlaySound(AudioType.SE_CTRL, 27);
    }
    /// <summary>
    /// Uses the class carried by the event, so it can mark items on the tab that is not being
    /// shown.
    /// </summary>
    void OnReadAllMailEvent(int mailClass)
    {
        List<ListItem> list = GetMailListItems(mailClass);
        for(int i = 0;i < list.Count;i++)
        {
            (list[i] as _MailListItem).SetReadState();
        }
        RefreshMailRedPoint(0);
    }
    void OnDelAllMailEvent(int mailClass,int deleteCount)
    {
        // A count of zero or less only shows a message and leaves the lists untouched.
        if(deleteCount <= 0)
        {
            MessageManager.Show(Lang.Get("没有需要删除的邮件"));
            return;
        }
        RefreshMailList(mailClass);
        // The deleted count fills the {0} slot of the message.
        MessageManager.Show(Lang.Get("成功删除邮件{0}封"),deleteCount);
    }
    

    private void OnClick(PointerEventData data)
    {
        // Releasing the pointer at the end of a drag reports dragging as true. Such a release is
        // left to EndDrag rather than passed on as a click.
        if (!data.dragging)
        {
            PassEvent(data, ExecuteEvents.pointerClickHandler);
        }
    }

    /// <summary>
    /// Drags on the overlay scroll the list of the visible tab, which _tabindex (0 or 1) selects.
    /// </summary>
    void BeginDrag(PointerEventData eventData)
    {
        _scrollRects[_tabindex].OnBeginDrag(eventData);
    }

    void OnDrag(PointerEventData eventData)
    {
        _scrollRects[_tabindex].OnDrag(eventData);
    }

    void EndDrag(PointerEventData eventData)
    {
        _scrollRects[_tabindex].OnEndDrag(eventData);
    }

    /// <summary>
    /// RaycastAll returns hits in the EventSystem's sort order, nearest first. The first hit whose
    /// object differs from the current raycast object, normally the overlay, receives the event,
    /// and only that one. If nothing else lies under the pointer, the event is dropped.
    /// </summary>
    private void PassEvent<T>(PointerEventData data, ExecuteEvents.EventFunction<T> function) where T : IEventSystemHandler
    {
        var uiRaycastResultCache = new List<RaycastResult>();
        EventSystem.current.RaycastAll(data, uiRaycastResultCache);
        var go = data.pointerCurrentRaycast.gameObject;
        for (var i = 0; i < uiRaycastResultCache.Count; ++i)
        {
            if (go != uiRaycastResultCache[i].gameObject)
            {
                ExecuteEvents.Execute(uiRaycastResultCache[i].gameObject, data, function);

                break;
            }
        }
    }

    protected override void OnTabSwitch(int oldTabIndex,int newTabIndex)
    {
        switch (newTabIndex)
        {
            case 0:
                // A normalized position of 1 is the top of the scroll view.
                _listViewSys.ScrollRect.verticalNormalizedPosition = 1;
                break;
            case 1:
                _listViewNormal.ScrollRect.verticalNormalizedPosition = 1;
                break;
        }
        _tabindex = newTabIndex;
        // Tab 1 maps to mail class 2, and any other tab to class 1.
        SetBtns(newTabIndex == 1 ? 2 : 1);
        _openlistEffects[newTabIndex].StartEff();
    }

    int _tabindex;

    Button _btnTip;
    JDText _textTip;
    GameObject _tips;
    CanvasGroup _canvasGroupTips;
    ScrollRect[] _scrollRects;

    public void OnShow()
    {
        // The tab is chosen before SwitchTab so that the drag handlers and the open effect use the
        // same index.
        _tabindex = GetAutoTab();

        _listViewSys.ScrollRect.verticalNormalizedPosition = 1;
        _listViewNormal.ScrollRect.verticalNormalizedPosition = 1;

        SwitchTab(_tabindex);
        _openlistEffects[_tabindex].StartEff();

        // Runs before _lastOpenTs is updated, so the two-hour check compares against the previous
        // opening.
        RefreshTips();
        // Nothing here sets _dirty back to true. So the rebuild, the protect-time refresh and the
        // timestamp update run only on the first show, and later shows keep the lists that events
        // have updated.
        if (!_dirty)
            return;
        RefreshMailProtectTime();
        RefreshMailRedPoint();
        RefreshMail(true);
        _dirty = false;

        _lastOpenTs = TimeManager.ServerTimestamp;
    }

    void RefreshTips()
    {
        // More than 60 mails shows the over-limit warning. Otherwise the backlog warning needs
        // both two hours since the last recorded opening and a total of at least 60. On the first
        // show _lastOpenTs is 0, so the time condition holds and only the total matters.
        if (Singleton<MailInfo>.Instance.Info.Count > 60)
        {
            _textTip.text = Lang.Get("邮件数量已超上限，重新登录后将删除非保护以及保护期较短的邮件直至数量不超出上限");
            _tips.SetActive(true);
            _canvasGroupTips.alpha = 1;
        }
        else if (TimeManager.ServerTimestamp - _lastOpenTs > 7200 && Singleton<MailInfo>.Instance.MetaInfo.allmailtotal >=60) //两小时更新一次
        {
            _textTip.text = Lang.Get("邮件数量积攒过多，为避免不必要的损失，请及时清理邮件");
            _tips.SetActive(true);
            _canvasGroupTips.alpha = 1;
        }
        else
        {
            _tips.SetActive(false);
        }
    }

    /// <summary>
    /// Unread system mail takes priority. For example, sys_unread 0 with report_unread 3 opens tab
    /// 1, and no unread mail at all opens tab 0.
    /// </summary>
    int GetAutoTab()
    {
        if(Singleton<MailInfo>.Instance.MetaInfo.sys_unread > 0)
        {
            return 0;
        }
        if(Singleton<MailInfo>.Instance.MetaInfo.report_unread > 0)
        {
            return 1;
        }
        return 0;
    }
    bool _dirty = true;
    long _lastOpenTs;
    /// <summary>
    /// Sorts each mail into a list using the class from config: 1 for system, 2 for normal. Any
    /// other class throws, which stops the rebuild with the lists only partly filled.
    /// </summary>
    void RefreshMail(bool showEffect)
    {
        _listViewNormal.Clear();
        _listViewSys.Clear();
        var mails = Uinfo.Instance.Mail.Info;
        for(var i = 0; i < mails.Count; i++)
        {
            var mail = mails[i];
            int mailClass = Cfg.Mail.SysOrNormal(mail.mtype);
            _MailListItem item;
            switch(mailClass)
            {
                case 1:
                    item = _listViewSys.AddItem<_MailListItem>();
                    break;
                case 2:
                    item = _listViewNormal.AddItem<_MailListItem>();
                    break;
                default:
                    throw new Exception("Undefiend mail classify: " + mailClass);
            }
            item.Refresh(mail);
            if (showEffect)
            {
                // Each item starts collapsed to zero width when the effect is requested.
                item.transform.localScale = new Vector3(0, 1, 1);
            }
        }
    }

    /// <summary>
    /// Recomputes the protection time of every existing item from that item's own stored mail.
    /// </summary>
    void RefreshMailProtectTime()
    {
        for (int i = 0; i < _listViewSys._listItems.Count;i++)
        {
            var item = (_listViewSys._listItems[i] as _MailListItem);
            item.RefreshProtectTime(item.Info);
        }
        for (int i = 0; i < _listViewNormal._listItems.Count; i++)
        {
            var item = (_listViewNormal._listItems[i] as _MailListItem);
            item.RefreshProtectTime(item.Info);
        }
    }

    /// <summary>
    /// mid is unused; the parameter only lets the method serve as an int event handler. When a
    /// count is zero, its text is left unchanged and only the red point is hidden.
    /// </summary>
    void RefreshMailRedPoint(int mid = 0)
    {
        var mailInfo = Uinfo.Instance.Mail;
        var unreadCount = mailInfo.MetaInfo.sys_unread;
        if (unreadCount > 0)
        {

            _textSysUnread.text = unreadCount.ToString();

            _sysRedPoint.SetActive(true);
        }
        else
        {
            _sysRedPoint.SetActive(false);
        }
        unreadCount = mailInfo.MetaInfo.report_unread;
        if (unreadCount > 0)
        {
            _textNormalUnread.text = unreadCount + "";
            _normalRedPoint.SetActive(true);
        }
        else
        {
            _normalRedPoint.SetActive(false);
        }
    }

    /// <summary>
    /// Removes items whose mail is no longer in the mail data. The loop runs backwards so that
    /// removing an item does not skip the next one. Any class other than 2 is treated as system
    /// mail.
    /// </summary>
    void RefreshMailList(int mailClass)
    {
        List<ListItem> list = _listViewSys._listItems;
        if(mailClass == 2)
        {
            list = _listViewNormal._listItems;
        }
        var mails = Uinfo.Instance.Mail.Info;
        for (var i = list.Count - 1; i >= 0; i--)
        {
            var item = (list[i] as _MailListItem);
            if (!mails.Contains(item.Info))
            {
                item.RemoveFromList();
            }
        }
    }
    /// <summary>
    /// Updates the matching item, then the buttons, since the claimable reward state may have
    /// changed.
    /// </summary>
    void SetMailItemRewardState(int mid)
    {
        FindMailItem(mid, (_MailListItem item) =>
        {
            item.OnMailPrizeGainEvent(mid);
        });
        SetBtns(GetNowMailClass());
    }
    void SetMailItemReadState(int mid)
    {
        FindMailItem(mid, (_MailListItem item) => 
        {
            item.SetReadState();
        });
    }
    void SetAllMailItemReadState(int mailClass)
    {
        var list = GetMailListItems(GetNowMailClass());
        for(int i = 0;i < list.Count;i++)
        {
            (list[i] as _MailListItem).SetReadState();
        }
    }
    /// <summary>
    /// Tab index 1 means class 2; every other index means class 1.
    /// </summary>
    int GetNowMailClass()
    {
        if (TabHelper.CurrentTabIndex == 1)
        {
            return 2;
        }
        return 1;
    }
    List<ListItem> GetMailListItems(int mailClass)
    {
        if(mailClass == 2)
        {
            return _listViewNormal._listItems;
        }
        else if(mailClass == 1)
        {
            return _listViewSys._listItems;
        }
        // Only classes 1 and 2 are valid; any other value throws.
        throw new Exception("can't find mailclass=" + mailClass);
    }
    /// <summary>
    /// Scans both lists and calls the callback for every item with a matching mid, not just the
    /// first one found. A null callback does nothing.
    /// </summary>
    void FindMailItem(int mid,Action<_MailListItem> callback)
    {
        var list = _listViewNormal._listItems;
        for(int i = 0;i < list.Count;i++)
        {
            var item = list[i] as _MailListItem;
            if(item.Info.mid == mid && callback != null)
            {
                callback(item);
            }
        }
        list = _listViewSys._listItems;
        for(int i = 0;i < list.Count;i++)
        {
            var item = list[i] as _MailListItem;
            if(item.Info.mid == mid && callback != null)
            {
                callback(item);
            }
        }
    }
    /// <summary>
    /// Claiming all rewards refreshes the lock, prize preview and read state of every item in both
    /// lists, whichever tab is shown.
    /// </summary>
    void OnAllMailRewardGetEvent()
    {
        List<ListItem> list = _listViewNormal._listItems;
        for(int i = 0;i < list.Count;i++)
        {
            var item = list[i] as _MailListItem;
            item.SetLockState();
            item.SetPrizePreView();
            item.SetReadState();//领取奖励时候将邮件设置为已读
        }
        list = _listViewSys._listItems;
        for(int i = 0;i < list.Count;i++)
        {
            var item = list[i] as _MailListItem;
            item.SetLockState();
            item.SetPrizePreView();
            item.SetReadState();
        }
        SetBtns(GetNowMailClass());
    }
    /// <summary>
    /// Exactly one of the two buttons is visible: get-all-reward while the class has a claimable
    /// reward, read-all otherwise.
    /// </summary>
    void SetBtns(int mailClass)
    {
        if(Singleton<MailInfo>.Instance.HasRewardCanGet(mailClass,false))
        {
            _btnReadAll.gameObject.SetActive(false);
            _btnGetAllReward.gameObject.SetActive(true);
        }
        else
        {
            _btnReadAll.gameObject.SetActive(true);
            _btnGetAllReward.gameObject.SetActive(false);
        }
    }
}

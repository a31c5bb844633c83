/*
 * Full-screen Star Travel map dialog. OnShow rebuilds one list row per rebel task, numbered 1 to N
 * with the last task added first, and keeps Rows and ItemList keyed by that number. It then draws
 * the connecting lines, scrolls toward the next open task, moves the background image in step with
 * the scroll, and refreshes the hydrogen count, buff icons and weapon red point. The
 * StarTravelUpdate event rebuilds everything, while StarTravelMoveToNext advances one step and
 * animates the line into the next node. The static Instance lets node items fetch icons, the
 * highlight material and the TaskPos column table, and a guide stored per user in PlayerPrefs
 * reveals the shop, store and weapon steps in that order.
 */
using DG.Tweening;
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class _D_StarTravel : Dialog
{
    GameObject _objTextHydro;
    Text _txtHydro;
    Button _btnBuff;
    Button _btnShips;

    Button _btnWeapon;

    GameObject _objWeaponRedPoint;
    Button _btnShop;

    Button _btnStore;

    // buff icon
    RectTransform _rectBuffList;
    RectTransform _rectScrollViewBuff;
    ListView _listViewBuff;

    RectTransform _rectUniverseBg;
    ListView _listView;
    RectTransform _contentTrans;
    RectTransform _view;

    UnityEngine.UI.ScrollRect _scrollRect;
    GameObject _node;

    /// <summary>
    /// Column for each task, indexed by task number minus one. Values 1, 2 and 3 map to the left,
    /// centre and right x in _StarTravelItem.GetPos, so task 1 sits centre, 2 left, 3 centre and 4
    /// right, and then the pattern repeats. Its 16 entries cover task numbers 1 to 16.
    /// </summary>
    public readonly int[] TaskPos =   //zig  zag
    {
        2, 1, 2, 3,
        2, 1, 2, 3,
        2, 1, 2, 3,
        2, 1, 2, 3
    };


    //buff 选择框
    GameObject _objBuff;
    private _StarTravelBuffItem _buff1;
    private _StarTravelBuffItem _buff2;
    private _StarTravelBuffItem _buff3;

    _StarTravelBuffPanel _buffPanel;

    private const int ResetCost = 50;

    /// <summary>
    /// Row height in pixels, used for scroll targets and the background ratio. GetEnd adds a 20 gap
    /// to it when it works out the content height.
    /// </summary>
    private float _deltaH = 200;
    /// <summary>
    /// Height of this dialog's own rect, read once in InitRef and used as the background offset in
    /// SetBgPos.
    /// </summary>
    private float _digH;

    /// <summary>
    /// Set in InitRef, so each _StarTravelItem can reach GetTypeIcon, GetMaterial and TaskPos. It
    /// points at the most recently created dialog.
    /// </summary>
    public static _D_StarTravel Instance;
    /// <summary>
    /// Both dictionaries are keyed by task number and filled together in OnShow. ItemList holds the
    /// same node objects as Rows[index].GetNode().
    /// </summary>
    public Dictionary<int, _StarTravelItem> ItemList;
    public Dictionary<int, _StarTravelRow> Rows;

    /// <summary>
    /// Holds the line tween from StepLineAni. It is killed with completion before any new line
    /// drawing and on close, so a half-run animation jumps to its end state.
    /// </summary>
    DG.Tweening.Tween _tween;

    bool _openShop = false;
    bool _openStore = false;
    bool _openWeapon = false;
    bool _completeGuide = false;
    protected override void InitRef()
    {
        Instance = this;
        ItemList = new Dictionary<int, _StarTravelItem>();
        Rows = new Dictionary<int, _StarTravelRow>();

        _node = transform.Find("Node").gameObject;

        _objTextHydro = transform.Find("Title/HydroText").gameObject;
        _txtHydro = transform.Find<Text>("Title/HydroText/Text");

        _btnBuff = transform.Find<Button>("BtnBuff");
        _btnShips = transform.Find<Button>("BtnShips");
        _btnWeapon = transform.Find<Button>("BtnWeapon");
        _btnShop = transform.Find<Button>("BtnShop");
        _btnStore = transform.Find<Button>("BtnStore");
        _objWeaponRedPoint = transform.Find("BtnWeapon/RedPoint").gameObject;

        _rectBuffList = transform.Find<RectTransform>("BtnBuff/BuffIcon");
        _rectScrollViewBuff = transform.Find<RectTransform>("BtnBuff/Scroll View");
        _listViewBuff = ListView.Create<_StarTravelBuffIcon>(transform.Find("BtnBuff/Scroll View"));

        _rectUniverseBg = transform.Find<RectTransform>("BG/Universe");

        _listView = ListView.Create<_StarTravelRow>(transform.Find("Scroll View"));
        _contentTrans = transform.Find<RectTransform>("Scroll View/Viewport/Content");
        _view = transform.Find<RectTransform>("Scroll View/Viewport");
        _scrollRect = transform.Find<ScrollRect>("Scroll View");
        _objBuff = transform.Find("Tips2").gameObject;
        _buff1 = new _StarTravelBuffItem(transform.Find("Tips2/01"));
        _buff2 = new _StarTravelBuffItem(transform.Find("Tips2/02"));
        _buff3 = new _StarTravelBuffItem(transform.Find("Tips2/03"));

        _buffPanel = new _StarTravelBuffPanel(transform.Find("Tips1"));
        var rect = transform.GetComponent<RectTransform>().rect;
        _digH = rect.height;
    }

    public override bool IsFullScreen()
    {
        return true;
    }

    protected override void OnCreate()
    {
        helpType = HelpType.StarTravel;

        // The weapon button closes this dialog before it opens the strategic arm one. If weapon is
        // the pending third guide step, the flag is saved and guide id 1066 is broadcast, so the
        // step is not offered again.
        _btnWeapon.onClick.AddListener(() =>
        {
            Close();
            DialogManager.Show<_D_StrategicArm>().OnShow();
            if (_openShop && _openStore && !_openWeapon)
            {
                PlayerPrefs.SetInt(User.Uid.ToString() + "starTravelGuideWeapon", 1);
                EventCenter.Instance.ClickGuideBtn.Broadcast(1066);
                CheckGuide();
            }
        });
        _btnShips.onClick.AddListener(() =>
        {
            var info = Singleton<StarTravelInfo>.Instance.GetUserInfo();
            // A fleet must be chosen before the team dialog can open. An empty ship order only
            // shows a message.
            if (string.IsNullOrEmpty(info.ship_order))
            {
                MessageManager.Show(Lang.Get("尚未选择出征舰队"));
                return;
            }
            DialogManager.Show<_D_StarTravelTeam>().OnShow();
        });
        _btnBuff.onClick.AddListener(() =>
        {
            if (_buffPanel.IsOpen)
            {
                _buffPanel.CloseTip();
            }
            else
            {
                _buffPanel.OpenTip();
            }
        });
        _btnShop.onClick.AddListener(() =>
        {
            DialogManager.Show<_D_StarTravel_Shop>().OnShow();
            EventCenter.Instance.ClickGuideBtn.Broadcast(1064);
        });
        _btnStore.onClick.AddListener(() =>
        {
            DialogManager.Show<_D_StarTravel_Store>().OnShow();
            EventCenter.Instance.ClickGuideBtn.Broadcast(1065);
        });

        _scrollRect.onValueChanged.AddListener(pos =>
        {
            SetBgPos();
        });

        // The dialog rebuilds only while it is visible. A hidden dialog rebuilds on its next
        // OnShow instead.
        AddEvent(EventCenter.Instance.StarTravelUpdate, () =>
        {
            if (IsShowing)
            {
                OnShow();
            }
        }
        );

        AddEvent(EventCenter.Instance.StarTravelMoveToNext, MoveToNext);
        AddEvent(EventCenter.Instance.UpdateResInfo, RefreshRes);
        AddEvent(EventCenter.Instance.UpdateResInfo, SetStrategicArmsRedPointState);
    }

    private void SetBgPos()
    {
        // The background y follows the scroll. perSaveBgPos is the share of the background height
        // that the tasks span, times 0.75. For example, 16 tasks span 3200; with a 4000 tall
        // background that gives 0.8 times 0.75 = 0.6. At normalized position 0 the y is just
        // -_digH.
        float verPos = _scrollRect.verticalNormalizedPosition;
        float perSaveBgPos = (Singleton<StarTravelInfo>.Instance.GetTaskCount() * _deltaH) / _rectUniverseBg.sizeDelta.y * 0.75f;
        _rectUniverseBg.localPosition = new Vector2(_rectUniverseBg.sizeDelta.x, 
            (-_rectUniverseBg.sizeDelta.y + _digH ) * verPos* perSaveBgPos - _digH);
    }

    /// <summary>
    /// Same calculation as SetBgPos, but deferred one frame, so the rebuilt list has its layout
    /// before the scroll position is read.
    /// </summary>
    private void SetBgNextFrame()
    {
        NextFrameShowBehaviour(()=> {
            float verPos = _scrollRect.verticalNormalizedPosition;
            float perSaveBgPos = (Singleton<StarTravelInfo>.Instance.GetTaskCount() * _deltaH) / _rectUniverseBg.sizeDelta.y * 0.75f;
            _rectUniverseBg.localPosition = new Vector2(_rectUniverseBg.sizeDelta.x,
                (-_rectUniverseBg.sizeDelta.y + _digH) * verPos * perSaveBgPos - _digH);
        });
    }

    public void OnShow()
    {
        // Clears the list and both dictionaries first, so rows from an earlier show never linger
        // under stale keys and ItemList.Add cannot hit a duplicate.
        _listView.Clear();
        Rows.Clear();
        ItemList.Clear();

        RefreshRes();
        SetStrategicArmsRedPointState();
        List<P_ST_Armed_rebel_detail> taskInfo = Singleton<StarTravelInfo>.Instance.GetRebelTasksInfo();
        // Iterates backwards, so the last task is added first and sits at the top of the list,
        // with task 1 at the bottom. index is the 1-based task number.
        for (int i = taskInfo.Count - 1; i >= 0; i--)
        {
            int index = i + 1;
            Rows[index] = _listView.AddItem<_StarTravelRow>();
            Rows[index].Refresh(_node, taskInfo[i]);
            ItemList.Add(index, Rows[index].GetNode());
        }
        SetBgNextFrame();

        CheckBuff();

        RefreshLine();

        _buffPanel.CloseTip();

        Move(0f, () => SetBgPos());

        RefreshBuffList();

        CheckGuide();
        
        CheckEffect();
    }

    public void CheckGuide()
    {
        if(_completeGuide)
        {
            return;
        }
        // Flags are stored per user id. In this file, only the weapon flag is written, by the
        // weapon button.
        _openShop = PlayerPrefs.GetInt(User.Uid.ToString() + "starTravelGuideShop", 0) == 1;
        _openStore = PlayerPrefs.GetInt(User.Uid.ToString() + "starTravelGuideStore", 0) == 1;
        _openWeapon = PlayerPrefs.GetInt(User.Uid.ToString() + "starTravelGuideWeapon", 0) == 1;

        _btnShop.gameObject.SetActive(_openShop);
        _btnStore.gameObject.SetActive(_openStore);

        if(_openShop && _openStore && _openWeapon)
        {
            _completeGuide = true;
            return;
        }

        // The shop step starts once at least one task is completed. Each step shows its button
        // early, starts a custom guide flow with the matching id, and returns, so only one step
        // runs per call.
        if (!_openShop && Singleton<StarTravelInfo>.Instance.CurrentPos > 0)
        {
            _btnShop.gameObject.SetActive(true);
            MissionUtils.DoCustomFlow("58|1064");
            CheckEffect();
            return;
        }
        if (_openShop && !_openStore)
        {
            _btnStore.gameObject.SetActive(true);
            MissionUtils.DoCustomFlow("58|1065");
            CheckEffect();
            return;
        }
        if (_openShop && _openStore && !_openWeapon)
        {
            MessageManager.Show(Lang.Get("恭喜指挥官获得一组战略武装，请前往查看"));
            MissionUtils.DoCustomFlow("58|1066");
            CheckEffect();
        }
    }

    private void CheckEffect()
    {
        // Deferred one frame, so buttons activated in CheckGuide are in place before they are
        // exposed under guide ids 1064, 1065 and 1066. These are the same ids that the button
        // handlers broadcast.
        NextFrameShowBehaviour(() =>
        {
            ExposedUI.Expose(new S_GuideButtonByTagId(_btnShop, 1064));
            ExposedUI.Expose(new S_GuideButtonByTagId(_btnStore, 1065));
            ExposedUI.Expose(new S_GuideButtonByTagId(_btnWeapon, 1066));
        });
    }

    /// <summary>
    /// Advances after a task completes. Unlike OnShow, it keeps the existing rows, animates the
    /// line into the next node, and passes a 0.1 second delay to Move.
    /// </summary>
    public void MoveToNext()
    {
        RefreshRes();
        SetStrategicArmsRedPointState();
        CheckBuff();
        Move(0.1f, () => SetBgPos());
        StepLineAni(null);
        _buffPanel.CloseTip();
        RefreshBuffList();
        CheckGuide();
    }

    private void SetStrategicArmsRedPointState()
    {
        var canUpgradeLv = Singleton<StrategicArmInfo>.Instance.IsCanUpgradeLv();
        _objWeaponRedPoint.gameObject.SetActive(canUpgradeLv);
    }

    private void RefreshBuffList()
    {
        _listViewBuff.Clear();
        var userBuffs = Singleton<StarTravelInfo>.Instance.GetUserBuffList();
        for (int i = 0; i < userBuffs.Count; i++)
        {
            _listViewBuff.AddItem<_StarTravelBuffIcon>().Refresh(userBuffs[i].buffId);
        }

        var count = userBuffs.Count;
        _rectBuffList.gameObject.SetActive(count > 0);
        // Width grows by 34 per extra icon, plus 9 per icon beyond the second. Three buffs give 80
        // + 68 + 9 = 157, and one buff gives 80 + 0 - 9 = 71. With no buffs the container is
        // hidden.
        var width = 80 + 34 * (count - 1) + 9 * (userBuffs.Count - 2);

        _rectBuffList.sizeDelta = new Vector2(width, _rectBuffList.sizeDelta.y);
        _rectScrollViewBuff.sizeDelta = new Vector2(width, _rectScrollViewBuff.sizeDelta.y);
    }

    private void RefreshRes()
    {
        _objTextHydro.SetActive(true);
        _txtHydro.text = Lang.Get("{0}", GLobal.NumFormat(Singleton<ResInfo>.Instance.TotalHeavyHydrogen));
    }



    /// <summary>
    /// 连线
    /// </summary>
    private void RefreshLine()
    {
        if (_tween != null)
        {
            _tween.Kill(true);
            _tween = null;
        }

        NextFrameShowBehaviour(() =>
        {
            // Starts at the row count, which is the highest key in Rows. The i - 1 > 0 test skips
            // i = 1 and 0, so each line joins Rows[i-1] to Rows[i]. A line is active when i <=
            // CurrentPos + 1; with CurrentPos 3, the lines into tasks 2, 3 and 4 are active.
            for (int i = _listView._listItems.Count; i >= 0; i--)
            {
                if (i -1 > 0)
                {
                    var node = Rows[i].GetNode();
                    var prevNode = Rows[i-1].GetNode();
                    var active = i <= Singleton<StarTravelInfo>.Instance.CurrentPos+1;
                    prevNode.WriteLine(prevNode, node, active);
                }
            }
        }
        );
    }

    public void ShowBuffAni(int buffId, int pos)
    {
        cfg_armed_buff info = Cfg.StarTravel.GetBuffInfo(buffId);
        Sprite icon = JDResources.Load<Sprite>("Skill/" + info.icon);
        // pos must be a key in ItemList, that is, a task number. The icon flies from that node's
        // screen point to the buff button's screen point.
        Vector3 begin = DialogManager.GetDialogCamera().WorldToScreenPoint(ItemList[pos].GetNodePos());
        Vector3 end = DialogManager.GetDialogCamera().WorldToScreenPoint(_btnBuff.transform.position);

        MessageManager.DoAnim(icon, begin, end, new Vector3(50, 50), 1, null);
    }

    private void StepLineAni(Action callback)
    {
        if (_tween != null)
        {
            _tween.Kill(true);
            _tween = null;
        }

        NextFrameShowBehaviour(() =>
        {
            //最后一个节点完成
            var taskInfo = Singleton<StarTravelInfo>.Instance.GetRebelTasksInfo();
            for (int j = _listView._listItems.Count - 1; j >= 0; j--)
            {
                // Only the row whose index equals CurrentPos starts a tween, and only when
                // CurrentPos is at least 1; the tween runs from that node to Rows[CurrentPos + 1].
                // taskInfo[j] is zero-based, so it is the detail of task j + 1, the newly opened
                // one. If CurrentPos equals the row count, j never reaches it and no line
                // animates.
                if (j - 1 >= 0 && j == Singleton<StarTravelInfo>.Instance.CurrentPos)
                {
                    var node = Rows[j].GetNode();
                    var nextNode = Rows[j + 1].GetNode();
                    _tween = node.DoLineAni(node, nextNode, taskInfo[j], callback);
                }
            }
        }
        );
    }

    private void Move(float delay, Action callback)
    {
        var currentPos = Singleton<StarTravelInfo>.Instance.CurrentPos; //当前完成的
        // nextPos is the number of rows minus the completed tasks. Near either end the ScrollRect
        // is tweened to a fixed normalized position and delay is not applied. With 16 rows,
        // CurrentPos 13 or more gives nextPos 3 or less and position 1, while CurrentPos 2 or less
        // gives nextPos 14 or more and position 0.
        var nextPos = Rows.Keys.Count - currentPos;  //当前开放的

        if (nextPos <= 3) //在最下面
        {
            _listView.ScrollRect.DOVerticalNormalizedPos(1, 0.5f).OnComplete(() =>
            {
                if (callback != null)
                {
                    callback();
                }
            });
            return;
        }
        if (nextPos >= Rows.Keys.Count - 2) //在最上面
        {
            _listView.ScrollRect.DOVerticalNormalizedPos(0, 0.5f).OnComplete(() =>
            {
                if (callback != null)
                {
                    callback();
                }
            });
            return;
        }

        // Otherwise the content moves to (nextPos - 2) * 200, capped at GetEnd. For example,
        // CurrentPos 5 of 16 gives nextPos 11 and y 1800, unless the scrollable range is smaller.
        float y = (nextPos - 2) * _deltaH;
        if (y >= GetEnd())
        {
            y = GetEnd();
        }

        DOTween.Sequence()
            .AppendInterval(delay)
            .Append(_contentTrans.DOLocalMoveY(y, 0.5f))
            .OnComplete(() =>
            {
                if (callback != null)
                {
                    callback();
                }
            });
    }

    private float GetEnd()
    {
        var rowCount = _listView._listItems.Count;
        var digPivot = _contentTrans.pivot.y;
        float verticalSpace = 20f;
        // Content height is rowCount rows of 220 (200 plus a 20 gap), scaled by the pivot. With pivot 1
        // this is rowCount*220; the result is minus the viewport height, floored at 0.
        float contentHeight = rowCount * (_deltaH + verticalSpace) * (digPivot - 1f) + rowCount * (_deltaH + verticalSpace);
        var diff = contentHeight - _view.rect.height;
        if (diff < 0)
        {
            diff = 0;
        }
        return diff;
    }

    private void CheckBuff()
    {

        // A non-null UnSelectedBuffs means a buff choice is pending. The three-choice panel stays
        // shown until a later CheckBuff finds it null.
        var buffs = Singleton<StarTravelInfo>.Instance.UnSelectedBuffs;
        if (buffs != null)
        {
            CallBuffTip(buffs);
        }
        else
        {
            CallCloseBuffTip();

        }
    }




    /// <summary>
    /// 呼唤buff选择框
    /// </summary>
    public void CallBuffTip(P_ST_Armed_rebel_detail buffs)
    {
        _objBuff.SetActive(true);
        // can_get_buff must hold at least three comma-separated integer ids. Only the first three
        // are shown, and each is tagged with the task position, so the selection refers to that
        // task.
        string[] strs = buffs.can_get_buff.Split(',');
        _buff1.SetBuff(int.Parse(strs[0]), buffs.pos);
        _buff2.SetBuff(int.Parse(strs[1]), buffs.pos);
        _buff3.SetBuff(int.Parse(strs[2]), buffs.pos);
    }

    public void CallCloseBuffTip()
    {
        _objBuff.SetActive(false);
    }


    /// <summary>
    /// 获取类型
    /// </summary>
    public Sprite GetTypeIcon(StarTravelTaskType type)
    {
        // Maps a task type to a sprite by name. Any type without a case returns null.
        switch (type)
        {
            case StarTravelTaskType.Battle:
                return cuh.Ref<Sprite>("Battle");
            case StarTravelTaskType.Random:
                return cuh.Ref<Sprite>("Random");
            case StarTravelTaskType.Soldier:
                return cuh.Ref<Sprite>("Soldier");
            case StarTravelTaskType.Buff1:
                return cuh.Ref<Sprite>("Buff1");
            case StarTravelTaskType.Buff2:
                return cuh.Ref<Sprite>("Buff2");
            case StarTravelTaskType.Chest:
                return cuh.Ref<Sprite>("Chest");
            case StarTravelTaskType.Nothing:
                return cuh.Ref<Sprite>("Nothing");
        }
        return null;
    }

    public Material GetMaterial()
    {
        return cuh.Ref<Material>("BtnMaterial");
    }

    protected override void OnClose()
    {
        if (_tween != null)
        {
            _tween.Kill(true);
            _tween = null;
        }
    }
}

/*
 * A main-line mission tab for one of two mission lines, chosen by _type. OnShow sets the type and
 * the showing flag, then Refresh reads the missions and the unlocked chapter from MissionInfo.
 * Refresh groups the missions by chapter into a shared dictionary, draws the chapter header and
 * progress slider, and lists the current chapter's missions in sorted order. The same Refresh also
 * runs on every MissionRefresh event but exits while the tab is hidden.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class _PrincipalLineTaskTab : JDBehaviour
{
    //本地主线章节 最终id
    private int _finalCityChapterId = 7;
    private int _finalDeadStarChapterId = 10;

    //主线任务列表
    private ListView _missionListView;
    
    private Text _chapterName;
    private Image _functionIcon;
    private Text _functionName;
    private Transform _root;
    private Text _chapterTip;
    private Slider _slider;

    private Text _progress;
    /// <summary>
    /// Type 1 reads the PrincipalCity missions; any other value reads PrincipalDeadStar.
    /// </summary>
    private int _type;
    private List<P_Mission> _missions;
    private int _chapterId;
    private GameObject _missionEmpty;
    private GameObject _chapter;
    private bool _isShowing = false;

    /// <summary>
    /// Maps a chapter id to the missions of that chapter; keys are kept across refreshes and only
    /// their lists are emptied.
    /// </summary>
    private Dictionary<int, List<P_Mission>> _chapterAndMissionDic;

    public override void Awake()
    {
        InitRef();
        InitEvent();
    }
    /// <summary>
    /// 初始化事件监听
    /// </summary>
    private void InitEvent()
    {
        EventCenter.Instance.MissionRefresh.AddListener(Refresh);
    }

    /// <summary>
    /// The event argument is unused; all data is re-read from MissionInfo.
    /// </summary>
    private void Refresh(P_MissionList missionList)
    {
        if (!_isShowing)
        {
            return;
        }
        _missions = (_type == 1) ? MissionInfo.Instance.PrincipalCity : MissionInfo.Instance.PrincipalDeadStar;
        _chapterId = MissionInfo.Instance.GetUnlockChapterId(_type);
        //章节没有任务 就不显示任何消息
        if (Cfg.Mission.GetAllMissionsOfTheChapter(_chapterId).Count == 0)
        {
            _chapter.SetActive(false);
            _root.gameObject.SetActive(false);
            _missionEmpty.SetActive(true);
            return;
        }
        _missionEmpty.SetActive(false);
        _chapter.SetActive(true);
        _root.gameObject.SetActive(true);
        InitChapterAndMissionDic();
        RefreshChapterUi();
        RefreshMissionList();
    }

    /// <summary>
    /// 初始化本地主线关卡-任务列表字典
    /// </summary>
    private void InitChapterAndMissionDic()
    {
        //每次刷新先清除之前的数据
        ClearDic();
        //没有任务奖励，把当前关卡加进去
        if (!_chapterAndMissionDic.ContainsKey(_chapterId))
        {
            // The current chapter always gets a key, so RefreshMissionList can index it even when
            // no mission belongs to it.
            _chapterAndMissionDic.Add(_chapterId, new List<P_Mission>(0));
        }
        foreach (var mission in _missions)
        {
            int curChapterId = Cfg.Mission.GetChapterId(mission.tid);
            if (_chapterAndMissionDic.TryGetValue(curChapterId, out List<P_Mission> tempMissions))
            {
                tempMissions.Add(mission);
            }
            else
            {
                List<P_Mission> mList = new List<P_Mission>() { mission };
                _chapterAndMissionDic.Add(curChapterId, mList);
            }
        }
    }

    private void RefreshMissionList()
    {
        _missionListView.Clear();

        List<P_Mission> missionDatas = _chapterAndMissionDic[_chapterId];
        // Sorts the dictionary's list in place.
        missionDatas.Sort(ComparePriority);

        foreach (var mission in missionDatas)
        {
            var view = _missionListView.AddItem<ItemMission>();
            view.Refresh(mission);
        }
    }
    /// <summary>
    /// Counts the chapter's configured mission ids that MissionInfo reports as finished and that
    /// are absent from the given list. For example, with ids 1, 2 and 3, where 1 and 2 are finished
    /// and mission 2 is in the list, the result is 1.
    /// </summary>
    private int GetFinishNumOfChapter(int chapterId, List<P_Mission> missions)
    {
        int finishCount = 0;
        List<int> ids = Cfg.Mission.GetAllMissionsOfTheChapter(chapterId);
        foreach (var unfinishId in ids)
        {
            if (MissionInfo.Instance.IsMissionFinished(unfinishId))
            {
                var find = missions?.Find((v) => v.tid == unfinishId);
                if (find == null)
                {
                    finishCount++;
                }
            }

        }
        return finishCount;
    }

    /// <summary>
    /// A larger finished value comes first; ties fall back to a smaller show_seq. For example,
    /// finished 1 against 0 returns -1, so a sorts ahead.
    /// </summary>
    private int ComparePriority(P_Mission a, P_Mission b)
    {
        if (a.finished != b.finished)
        {
            if (a.finished > b.finished)
            {
                return -1;
            }
            else
            {
                return 1;
            }
        }

        cfg_mission tabA = Cfg.Mission.GetData(a.tid);
        cfg_mission tabB = Cfg.Mission.GetData(b.tid);

        if (tabA.show_seq != tabB.show_seq)
        {
            if (tabA.show_seq < tabB.show_seq)
            {
                return -1;
            }
            else
            {
                return 1;
            }
        }

        return 0;
    }

    private void RefreshChapterUi()
    {
        string chapterName = Cfg.Chapter.GetChapterName(_chapterId);
        _chapterName.text = Lang.Get("{0}", chapterName);
        RefreshSlider();
        // Final chapters show only the name and the slider.
        if (_finalCityChapterId == _chapterId || _finalDeadStarChapterId == _chapterId)
        {
            SetChapterDisplay(false);
            return;
        }
        SetChapterDisplay(true);
        _functionIcon.sprite = Cfg.Chapter.GetFuncIcon(_chapterId);
        string funcName = Cfg.Chapter.GetFuncName(_chapterId);
        _chapterTip.text = Lang.Get("完成本章全部主线任务可解锁{0}", funcName);
        _functionName.text = Lang.Get("{0}", funcName);
    }

    private void RefreshSlider()
    {
        // For example, 3 counted out of 4 configured missions sets the slider to 0.75 and shows it
        // as a P0 percentage.
        var curNum = GetFinishNumOfChapter(_chapterId, _chapterAndMissionDic[_chapterId]) * 1.0f;
        var allNum = Cfg.Mission.GetAllMissionsOfTheChapter(_chapterId).Count * 1.0f;
        var value = curNum / allNum;
        _slider.value = value;
        _progress.text = value.ToString("P0");
    }
    private void SetChapterDisplay(bool active)
    {
        _functionIcon.transform.parent.gameObject.SetActive(active);
        _functionName.gameObject.SetActive(active);
        _chapterTip.gameObject.SetActive(active);
    }

    private void InitRef()
    {
        _root = transform.Find("ScrollView_Main");
        _missionListView = ListView.Create<ItemMission>(_root);
        _chapterName = transform.FindText("Chapter/ChapterName/Text", true);
        _functionIcon = transform.Find<Image>("Chapter/FunctionIcon/Image", true);
        _functionName = transform.FindText("Chapter/FunctionName", true);
        _chapterTip = transform.FindText("Chapter/ChapterTip", true);
        _missionEmpty = transform.Find("MissionEmpty").gameObject;
        _chapter = transform.Find("Chapter").gameObject;
        _slider = transform.Find("Chapter/Slider").GetComponent<Slider>();
        _progress = _slider.transform.FindText("Text", true);

        _chapterAndMissionDic = new Dictionary<int, List<P_Mission>>();
    }

    public void OnShow(int type)
    {
        gameObject.SetActive(true);
        _type = type;
        // The flag must be set before Refresh, because Refresh returns at once while it is false.
        _isShowing = true;
        Refresh(null);
    }
    public void OnClose()
    {
        _isShowing = false;
        gameObject.SetActive(false);
       
    }

    public override void OnDestroy()
    {
        // Removes the listener added in InitEvent.
        EventCenter.Instance.MissionRefresh.RemoveListener(Refresh);
    }
    void ClearDic()
    {
        foreach (var item in _chapterAndMissionDic)
        {
            item.Value.Clear();
        }
    }
}

/*
 * Shows activity 2047 in the same way as the other activity panels. OnCreate finds the nodes and
 * wires the per-second countdown and the activity update event. Each redraw fetches ActInfo_2047
 * again, writes the point total and rebuilds the goods list with one _Act2047GoodsItem per good.
 */
using UnityEngine.UI;

/// <summary>
/// Panel for activity 2047: the player's points and the goods they buy.
/// </summary>
public class _Activity_2047_UI : ActivityUI
{
    private Text _tittleText;
    private Text _timeText;
    private Text _descText;
    private Text _pointText;
    private ListView _goodsList;

    private const int _aid = 2047;
    private ActInfo_2047 _actInfo;

    public override bool CanBeDestroy {
        get {
            return true;
        }
    }

    public override void OnCreate() {
        base.OnCreate();
        InitData();
        InitListener();
    }

    private void InitListener() {
        EventRemover.AddTimePassSecondEvent(UpdateTime);
        EventRemover.AddEvent<int>(EventCenter.Instance.UpdateActivityUI, UpdateUI);
    }

    private void InitData() {
        _actInfo = Singleton<ActivityManager>.Instance.GetActivityInfo(_aid) as ActInfo_2047;

        _tittleText = transform.Find<JDText>("TittleText");
        _timeText = transform.Find<JDText>("LeftTime");
        _descText = transform.Find<JDText>("TextDesc");
        _pointText = transform.Find<JDText>("TextPoint");
        _goodsList = ListView.Create<_Act2047GoodsItem>(transform.Find("Goods"));
    }

    public override void OnShow()
    {
        UpdateUI(_aid);
        UpdateTime(TimeManager.ServerTimestamp);
    }

    private void UpdateUI(int aid) {
        // Updates for other activities come through the same event, so they are ignored here.
        if (aid != _aid) {
            return;
        }
        _actInfo = Singleton<ActivityManager>.Instance.GetActivityInfo(_aid) as ActInfo_2047;
        _tittleText.text = _actInfo._name;
        _descText.text = _actInfo._desc;
        // The label is translated on its own and then followed by a space and the point total.
        _pointText.text = Lang.Get("积分") + " " + _actInfo.State.point;
        // Clearing first keeps rows from earlier redraws from piling up.
        _goodsList.Clear();
        foreach (var goods in _actInfo.GoodsList)
        {
            _goodsList.AddItem<_Act2047GoodsItem>().Refresh(goods);
        }
    }

    private void UpdateTime(long stamp)
    {
        ShowCountdown(_timeText, _actInfo, stamp);
    }
}

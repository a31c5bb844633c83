/*
 * Drives the break-training section of a captain's training panel. RefreshBreakTrain must run
 * first: it stores the captain id and the parent panel, then sets the button, counters and cost
 * icon from the shared CaptainInfo training state and the bag count of item 14022. A click passes
 * a 10-frame debounce and an arrest check. It then starts break training of type 1 at once when
 * free counts remain, or shows a notice that starts type 2. StartBreakTrain's callback asks the
 * parent panel to redraw and plays a sound, while RefreshCountDown separately updates the
 * next-refresh timer text.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class _CaptBreakTrain : JDBehaviour
{
    private Text _desc;

    private Button _btnBreakTrain;

    private Text _freeBreakCount;

    private Text _breakBookNum;

    private Image _breakCostImg;

    private JDText _nextRefreshTs;

    private _CaptTrainPanel _tPanel;

    /// <summary>
    /// Frame of the last accepted click; it starts at 0, so a click before frame 10 is ignored.
    /// </summary>
    private int _lastClickFrame;

    private const int DeltaFrameCount = 10;


    public override void Awake()
    {
        base.Awake();

        _btnBreakTrain = transform.Find <Button>("Btn_break");
        _desc = transform.Find<Text>("Scroll View/Viewport/Text");
        _freeBreakCount = transform.Find<Text>("Text_haveCount");
        _breakBookNum = transform.Find<Text>("Text_num");
        _breakCostImg = transform.Find<Image>("Text_num/Text_icon");
        _nextRefreshTs = transform.Find<JDText>("Text_nextTime");

        _btnBreakTrain.onClick.AddListener(() =>
        {
            if(!CheckDeltaFrame())
            {
                return;
            }

            // _cid is only set by RefreshBreakTrain, so this check uses 0 until a refresh has run.
            if (Singleton<CaptainInfo>.Instance.CheckArrestedShowTip(_cid))
                return;

			P_CaptainTrainType breakTrainInfo = Singleton<CaptainInfo>.Instance.TrainInfo.break_training;
            int type = 1;
            // Free counts take priority: the item is only offered when break_training.count is
            // zero.
            if (breakTrainInfo.count > 0)
            {
                type = 1;
                StartBreakTrain(type);
            }
            else
            {
                type = 2;
                string s = Lang.Get("是否消耗{0}个{1}进行突破训练？", 1, Cfg.Item.GetItemName(14022));
                // The lambda captures type, which is 2 here, and is handed to the notice as its
                // callback.
                Singleton<PromptInfo>.Instance.Notice(63, s, () =>
                {
                    StartBreakTrain(type);
                });
            }
        });
    }

    public void StartBreakTrain(int type)
    {
        // The callback ignores both of its arguments and relies on _tPanel having been set by
        // RefreshBreakTrain.
        Singleton<CaptainInfo>.Instance.CaptainBreakTrain(_cid, type, (i, captain) =>
        {
            _tPanel.RefreshTrainPanel(false);
            AudioManager.Instace.PlaySound(AudioType.Default, 134);
        });
    }

    private int _cid;

    public void RefreshBreakTrain(CaptainLvLimit limit, int cid, _CaptTrainPanel tPanel)
    {
        _cid = cid;
        _tPanel = tPanel;

		P_CaptainTrainType breakTrain = Singleton<CaptainInfo>.Instance.TrainInfo.break_training;
        long hasBook = Singleton<BagInfo>.Instance.GetItemCount(14022);
        // There are three states. With free counts the button is green and shows count/max. With
        // none but books held it is purple and shows the book count, e.g. "x3" for 3 items. With
        // neither it is green but not interactable and shows 0/max.
        if (breakTrain.count > 0)
        {
            _btnBreakTrain.interactable = true;
            _btnBreakTrain.image.color = _ColorConfig.ButtonGreen;
            _breakBookNum.gameObject.SetActive(false);
            _freeBreakCount.gameObject.SetActive(true);
            _freeBreakCount.text = Lang.Get("训练次数 <Color={0}>{1}/{2}</Color>", "#00ff00ff", 
                breakTrain.count, Singleton<CaptainInfo>.Instance.MaxFreeBreakTraningCount);
        }
        else if (hasBook > 0)
        {
            _btnBreakTrain.interactable = true;
            _breakBookNum.gameObject.SetActive(true);
            _breakBookNum.text = "x" + GLobal.NumFormat(hasBook);
            _btnBreakTrain.image.color = _ColorConfig.ButtonPurple;
            _breakCostImg.sprite = Cfg.Item.GetItemIcon3(14022);
            _freeBreakCount.gameObject.SetActive(false);
        }
        else
        {
            _btnBreakTrain.image.color = _ColorConfig.ButtonGreen;
            _breakBookNum.gameObject.SetActive(false);
            _btnBreakTrain.interactable = false;
            _freeBreakCount.gameObject.SetActive(true);
            _freeBreakCount.text = Lang.Get("训练次数 <Color={0}>{1}/{2}</Color>", "#00ff00ff", 
                breakTrain.count, Singleton<CaptainInfo>.Instance.MaxFreeBreakTraningCount);
        }

        _desc.text = limit.desc;
    }

    public void RefreshCountDown()
    {
        P_CaptainTrainInfo info = Singleton<CaptainInfo>.Instance.TrainInfo;
        int hasTimes = info.break_training.count;
        // The timer shows the text for full free counts once count reaches
        // MaxFreeBreakTraningCount. Otherwise it formats refresh_ts minus ServerTimestamp, e.g.
        // 1060 - 1000 gives a difference of 60.
        _nextRefreshTs.text = hasTimes >= Singleton<CaptainInfo>.Instance.MaxFreeBreakTraningCount ? Lang.Get("免费次数已满") :
            GLobal.TimeFormat(info.break_training.refresh_ts - TimeManager.ServerTimestamp, false, true);
    }

    /// <summary>
    /// Rejects clicks within 10 frames of the last accepted one, and rejected clicks do not move
    /// the reference. With a last click at frame 100, frame 105 is refused (5 &lt; 10) and frame
    /// 110 is accepted and becomes the new reference.
    /// </summary>
    private bool CheckDeltaFrame()
    {
        int curFrame = Time.frameCount;
        if (curFrame - _lastClickFrame < DeltaFrameCount)
        {
            return false;
        }

        _lastClickFrame = curFrame;
        return true;
    }
}

/*
 * Drives the sync training view for one captain, owned by _CaptTrainPanel. RefreshSyncTrain must
 * run first: it stores the captain id and parent panel that every button handler uses, then shows
 * either the free training button or the paid one. Paid training uses one of two training book
 * items, or crystal when neither book is held. A switch button, shown only when both books are
 * held, flips the preferred book. Each training click is debounced, refused for an arrested
 * captain, optionally confirmed, and sent to CaptainInfo.CaptainTrain. Its callback hands the
 * result to the parent panel only if the captain dialog is still shown on the same captain.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class _CaptSyncTrain : JDBehaviour
{
    private const int JUNIOR_CAPT_TRAIN_BOOK = 14021;
    private const int ELITE_CAPT_TRAIN_BOOK = 14018;
    private const int OPEN_STRONGER_ITEM_USE_TIP = 36;
    private const int OPEN_CONSUMPTION_CRYSTAL_ENOUGH_TIP = 32;
    /// <summary>
    /// The amount shown beside the crystal icon when no book is held. The charge itself is checked
    /// against CaptainInfo.CaptainTrainCost.
    /// </summary>
    private const int TRAIN_COST = 50;
    private const int CRYSTAL_RESOURCE_TYPE = 10;

	private Button _btnFreeTrain;
	private Button _costTrainBtn;
	private Text _costTrainTxt;
	private Button _swichTrainCost;
	private Text _freeTrainCount;

	private Text _trainBookNum;
	private Image _trainBookImg;
	private JDText _nextRefreshTs;
	private Text _desc;

    private int _cid;
    private _CaptTrainPanel _tPanel;

    /// <summary>
    /// Book used for paid training. It only ever holds one of the two book ids and starts as the
    /// junior book.
    /// </summary>
    private int preferBookId = 14021;

    public override void Awake()
	{
		base.Awake();
		_btnFreeTrain = transform.Find<Button>("Btn_freeTrain");
		_costTrainBtn = transform.Find<Button>("Btn_costTrain");
        _costTrainTxt = transform.Find<Text>("Btn_costTrain/Text");
        _swichTrainCost = transform.Find<Button>("SwichTrainCost");
        _freeTrainCount = transform.Find<Text>("Text_haveCount");
		_trainBookNum = transform.Find<Text>("Text_num");
		_trainBookImg = transform.Find<Image>("Text_num/Text_icon");
        _nextRefreshTs = transform.Find<JDText>("Text_nextTime");
        _desc = transform.Find<Text>("Scroll View/Viewport/Text");

        // Flips between the two books and redraws, so the label, count and icon follow the new
        // choice.
        _swichTrainCost.onClick.AddListener(() =>
	    {
	        if (preferBookId == JUNIOR_CAPT_TRAIN_BOOK)
	        {
	            preferBookId = ELITE_CAPT_TRAIN_BOOK;
	            RefreshSyncTrain(_cid,_tPanel);
	        }
            else if (preferBookId == ELITE_CAPT_TRAIN_BOOK)
            {
                preferBookId = JUNIOR_CAPT_TRAIN_BOOK;
                RefreshSyncTrain(_cid,_tPanel);
            }
	    });
	    // Free training sends train type 1. The callback redraws the parent into its result view,
	    // then passes the result to it.
	    _btnFreeTrain.onClick.AddListener(() =>
	    {
	        if (!CheckDeltaFrame())
	        {
	            return;
	        }

	        if (CaptainInfo.Instance.CheckArrestedShowTip(_cid))
	        {
	            return;
	        }
	        // The id is captured before the request, so a reply that arrives after the view has
	        // switched to another captain is ignored by the _cid check.
	        int targetCid = _cid;
	        CaptainInfo.Instance.CaptainTrain(targetCid, 1, (sid, lvUp,oldInfo) =>
	        {
	            if (DialogManager.IsDialogShown<_D_Captain>() && _cid == targetCid)
	            {
	                _tPanel.RefreshTrainPanel(true);
	                _tPanel.RefreshTrainResult(sid,lvUp, oldInfo);
                    AudioManager.Instace.PlaySound(AudioType.SFX, 134);
	            }
            });
	    });
		// Paid training. The book path sends type 2 for the junior book and 3 for the elite book.
		// The crystal path sends type 4.
		_costTrainBtn.onClick.AddListener(() =>
		{
            if (!CheckDeltaFrame())
            {
                return;
            }

            if (CaptainInfo.Instance.CheckArrestedShowTip(_cid))
		    {
		        return;
		    }
            // RefreshSyncTrain has already switched preferBookId to whichever book is owned when
            // only one is held, so this count is zero only when neither book is held.
            long haveBookCount = BagInfo.Instance.GetItemCount(preferBookId);
            int trainType = preferBookId == JUNIOR_CAPT_TRAIN_BOOK ? 2 : 3;

            if (haveBookCount > 0)//有训练书
            {
                int opcode = OPEN_STRONGER_ITEM_USE_TIP;
                // When this prompt setting is on, the player confirms first. Their choice in the
                // alert's prompt toggle is saved under the same opcode before training starts.
                if (Uinfo.Instance.Prompt.GetValue(opcode))
                {
                    var alert = _AlertWithPrompt.YesNo(Lang.Get("是否消耗{0}个{1}进行同步训练？", 1, Cfg.Item.GetItemName(preferBookId)), 1f);

                    alert.SetYesCallbackWithPrompt(() =>
                    {
                        alert.Close();
                        Singleton<PromptInfo>.Instance.SetPrompt(opcode, alert.setPrompt);

                        int targetCid = _cid;
                        CaptainInfo.Instance.CaptainTrain(targetCid, trainType, (sid, lvUp,oldInfo) =>
                        {
                            if (DialogManager.IsDialogShown<_D_Captain>() && _cid == targetCid)
                            {
                                AudioManager.Instace.PlaySound(AudioType.SFX, 134, 1f, 0.4f);
                                _tPanel.RefreshTrainPanel(true);
                                _tPanel.RefreshTrainResult(sid, lvUp, oldInfo);
                            }
                        });
                    });
                }
                else
                {
                    int targetCid = _cid;
                    CaptainInfo.Instance.CaptainTrain(targetCid, trainType, (sid, lvUp,oldInfo) =>
                    {
                        if (DialogManager.IsDialogShown<_D_Captain>() && _cid == targetCid)
                        {
                            _tPanel.RefreshTrainPanel(true);
                            _tPanel.RefreshTrainResult(sid, lvUp, oldInfo);
                            AudioManager.Instace.PlaySound(AudioType.SFX, 134);
                        }
                    });
                }
            }
            else
            {
                int opcode = OPEN_CONSUMPTION_CRYSTAL_ENOUGH_TIP;
                // The crystal path uses its own prompt setting. The alert is shown even if crystal
                // is short, and the balance is checked only after Yes.
                if (Uinfo.Instance.Prompt.GetValue(opcode))
                {
                    var alert =
                        _AlertWithPrompt.YesNo(Lang.Get("是否花费{0}氪晶进行同步训练？",
                            CaptainInfo.Instance.CaptainTrainCost), CaptainInfo.Instance.CaptainTrainCost);

                    alert.SetYesCallbackWithPrompt(() =>
                    {
                        Singleton<PromptInfo>.Instance.SetPrompt(opcode, alert.setPrompt);
                        if (ItemHelper.IsCountEnough(CRYSTAL_RESOURCE_TYPE, CaptainInfo.Instance.CaptainTrainCost))
                        {
                            int targetCid = _cid;
                            // Here the alert closes inside the server callback, so it stays open
                            // until the training reply arrives. If crystal is short it closes at
                            // once without training.
                            CaptainInfo.Instance.CaptainTrain(targetCid, 4, (sid, lvUp, oldInfo) =>
                            {
                                alert.Close();
                                if (DialogManager.IsDialogShown<_D_Captain>() && _cid == targetCid)
                                {
                                    _tPanel.RefreshTrainPanel(true);
                                    _tPanel.RefreshTrainResult(sid, lvUp, oldInfo);
                                    AudioManager.Instace.PlaySound(AudioType.SFX, 134, 1f, 0.4f);
                                }
                            });
                        }
                        else
                        {
                            alert.Close();
                        }
                    });
                }
                else
                {
                    // Without the prompt, short crystal does nothing here.
                    if (ItemHelper.IsCountEnough(CRYSTAL_RESOURCE_TYPE, CaptainInfo.Instance.CaptainTrainCost))
                    {
                        int targetCid = _cid;
                        CaptainInfo.Instance.CaptainTrain(targetCid, 4, (sid, lvUp, oldInfo) =>
                        {
                            if (DialogManager.IsDialogShown<_D_Captain>() && _cid == targetCid)
                            {
                                _tPanel.RefreshTrainPanel(true);
                                _tPanel.RefreshTrainResult(sid, lvUp, oldInfo);
                                AudioManager.Instace.PlaySound(AudioType.SFX, 134, 1f, 0.4f);
                            }
                        });
                    }
                }
            }
		});
	}

	/// <summary>
	/// Stores the captain and parent panel for the button handlers, then lays out the view. The
	/// captain must be present in CaptainDic.
	/// </summary>
	public void RefreshSyncTrain(int cid, _CaptTrainPanel tPanel)
	{
	    _cid = cid;
	    _tPanel = tPanel;

	    ExposedUI.Expose(new S_TrainCaptain(_btnFreeTrain,_cid));

        P_Captain capt = CaptainInfo.Instance.CaptainDic[_cid];
		// Free training is offered while the synced free count is above zero. The free label shows
		// the count against the maximum.
		bool isFree = CaptainInfo.Instance.TrainInfo.sync_training.count > 0;
	    _desc.text = Cfg.Captain.GetTrainDesc(_cid,capt.captain_lv);

		if (isFree)//免费
        {
            _swichTrainCost.gameObject.SetActive(false);
            _freeTrainCount.gameObject.SetActive(true);
            _trainBookNum.gameObject.SetActive(false);
            _btnFreeTrain.gameObject.SetActive(true);
            _costTrainBtn.gameObject.SetActive(false);
            _freeTrainCount.text = Lang.Get("免费 <Color={0}>{1}</Color>/{2}", "#00ff00ff", CaptainInfo.Instance.TrainInfo.sync_training.count, CaptainInfo.Instance.MaxFreeSyncTraningCount);
        }
        else //付费
        {
            _freeTrainCount.gameObject.SetActive(false);
            _trainBookNum.gameObject.SetActive(true);
            _btnFreeTrain.gameObject.SetActive(false);
            _costTrainBtn.gameObject.SetActive(true);
            long pheromoneCount = BagInfo.Instance.GetItemCount(ELITE_CAPT_TRAIN_BOOK);
            long hormoneCount = BagInfo.Instance.GetItemCount(JUNIOR_CAPT_TRAIN_BOOK);
            
            // With both books held the switch is shown and the label follows the current
            // preference. With one book the preference is forced to that book and the switch is
            // hidden.
            if (pheromoneCount > 0 && hormoneCount > 0)//两本书都有
            {
                if (preferBookId == JUNIOR_CAPT_TRAIN_BOOK)
                {
                    _costTrainTxt.text = Lang.Get("初级训练");
                }
                else
                {
                    _costTrainTxt.text = Lang.Get("同步训练");
                }
                _swichTrainCost.gameObject.SetActive(true);
                _trainBookNum.text = Lang.Get("x{0}", BagInfo.Instance.GetItemCount(preferBookId));
                _trainBookImg.sprite = Cfg.Item.GetItemIcon3(preferBookId);
            }
            else if (pheromoneCount > 0)
            {
                _costTrainTxt.text = Lang.Get("同步训练");
                _swichTrainCost.gameObject.SetActive(false);
                preferBookId = ELITE_CAPT_TRAIN_BOOK;
                _trainBookNum.text = Lang.Get("x{0}", BagInfo.Instance.GetItemCount(preferBookId));
                _trainBookImg.sprite = Cfg.Item.GetItemIcon3(preferBookId);
            }else if (hormoneCount>0)
            {
                _costTrainTxt.text = Lang.Get("初级训练");
                _swichTrainCost.gameObject.SetActive(false);
                preferBookId = JUNIOR_CAPT_TRAIN_BOOK;
                _trainBookNum.text = Lang.Get("x{0}", BagInfo.Instance.GetItemCount(preferBookId));
                _trainBookImg.sprite = Cfg.Item.GetItemIcon3(preferBookId);
            }
            else
            {
                // No books: the button stands for crystal training, showing the fixed cost with a
                // crystal icon.
                _costTrainTxt.text = Lang.Get("同步训练");
                _swichTrainCost.gameObject.SetActive(false);
                _trainBookNum.text = TRAIN_COST.ToString();
                _trainBookImg.sprite = JDResources.Load<Sprite>("Icon/icon_149");
            }
        }
	}

    /// <summary>
    /// Shows either a full-count text or the time left until the next free training is restored. It
    /// is called by the parent panel's RefreshCountDown while this view is active.
    /// </summary>
    public void RefreshCountDown()
    {
        P_CaptainTrainInfo info = CaptainInfo.Instance.TrainInfo;
        int hadCount = info.sync_training.count;
        _nextRefreshTs.text = hadCount >= CaptainInfo.Instance.MaxFreeSyncTraningCount
            ? Lang.Get("免费次数已满")
            : GLobal.TimeFormat(info.sync_training.refresh_ts - TimeManager.ServerTimestamp, false, true);
    }

    private int _lastClickFrame;
    private const int DeltaFrameCount = 10;

    /// <summary>
    /// Shared by both training buttons. A click is accepted only 10 or more frames after the last
    /// accepted one. For example, after frame 100, a click at frame 105 is ignored and one at 110
    /// passes. Since the last frame starts at 0, clicks in frames 0 to 9 are also ignored.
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

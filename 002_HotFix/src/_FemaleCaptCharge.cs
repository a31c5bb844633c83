/*
 * Drives a captain charge panel: three captain heads, a progress slider with flare effects, a row
 * of ten reward slots and a charge button, all read from the FemaleCaptainInfo singleton. Awake
 * caches node references and a first snapshot of reward availability, progress level and progress
 * count. Each OnShow compares live data with that snapshot to choose between placing widgets at
 * once and animating them, chains the animations into one DOTween sequence, and only then
 * overwrites the snapshot. Flying reward icons come from a pool and go back to it when they land,
 * and clicks are blocked during the period-change effect.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;

public class _FemaleCaptCharge : JDBehaviour
{
    private GameObject _main;
    private Button _claim;
    private Transform _note;
    private Transform _rewardRoot;
    private _FemaleChargeRewardItem[] _rewardList;
    private GameObject _flyReward;
    private Pool<_FemaleChargeRewardItem> _pool;
    /// <summary>
    /// Local Y offsets that move the note or the reward row out of the banner mask, above or below;
    /// _appearY is 0 here and is the shown position.
    /// </summary>
    private int _upDisappearY = 128;
    private int _downDisappearY = -128;
    private int _appearY;
    /// <summary>
    /// _canGetReward, _progressLv and _progressNum hold the values from the last OnShow, or from
    /// Awake; ProgressGrown, ProgressLvChange and RewardStateChange compare live data against them.
    /// </summary>
    private bool _canGetReward;
    private int _progressLv = -1;

    private Image[] _captHeads;
    private GameObject[] _captHeadsEff;
    private Text _chargeLeft;
    private Text _progress;
    private Text _price;
    private GameObject _cost;

    /// <summary>
    /// Width of the slider fill area, read once in Awake; flare X positions are this width times
    /// the mapped slider value.
    /// </summary>
    private float _width;

    private GameObject _frameEff;
    private Transform _progressEff;
    private Transform _progressEff2;
    private Button _chargeBtn;
    private Text _chargeText;
    private Slider _progressSlider;
    private int _progressNum;

    private Canvas _canvas;
    private Animator _animator;
    private GameObject _nextPeriod;

    private List<GraphicRaycaster> _raycastList;
    /// <summary>
    /// Starts at 0, so charge clicks in the first five frames of the game are ignored.
    /// </summary>
    private int _lastClickFrame;
    private const int DeltaFrameCount = 5;

    private float _flyTs = 0.8f;      // 飞奖励
    private float _switchTs = 0.8f;   // 图标切换

    /// <summary>
    /// The one sequence built per OnShow; a running one is completed before a new one is made.
    /// </summary>
    private Sequence _seq;

    public override void Awake()
    {
        base.Awake();

        var bg01 = transform.Find("Main_01/Canvas");
        _main = transform.Find("Main_01").gameObject;

        _canvas = bg01.GetComponent<Canvas>();

        _captHeads = new Image[]
        {
            bg01.Find<Image>("Hero/01/Img_head", true),
            bg01.Find<Image>("Hero/02/Img_head", true),
            bg01.Find<Image>("Hero/03/Img_head", true)
        };
        _captHeadsEff = new GameObject[]
        {
             bg01.Find("Hero/01/pfb_uieff_nvjiangzhang_ring01").gameObject,
              bg01.Find("Hero/02/pfb_uieff_nvjiangzhang_ring02").gameObject,
               bg01.Find("Hero/03/pfb_uieff_nvjiangzhang_ring03").gameObject
        };

        _rewardRoot = bg01.Find("Banner/Mask/Reward");

        _flyReward = bg01.Find("Banner/Fly_reward").gameObject;
        // Pool of flying reward icons built by CreateFlyReward, shown by PopFlyReward and hidden
        // by PushFlyReward.
        _pool = PoolFactory.Create(CreateFlyReward, PopFlyReward, PushFlyReward, 1);
        _pool.ExpandRule = PoolFactory.PoolExpandRule.One;
        // Ten slots in list order; RefreshTopReward fills slot i with the i-th claimable item.
        _rewardList = new _FemaleChargeRewardItem[]
        {
            _rewardRoot.Find("List/Obj_reward").gameObject.AddBehaviour<_FemaleChargeRewardItem>(),
            _rewardRoot.Find("List/Obj_reward (1)").gameObject.AddBehaviour<_FemaleChargeRewardItem>(),
            _rewardRoot.Find("List/Obj_reward (2)").gameObject.AddBehaviour<_FemaleChargeRewardItem>(),
            _rewardRoot.Find("List/Obj_reward (3)").gameObject.AddBehaviour<_FemaleChargeRewardItem>(),
            _rewardRoot.Find("List/Obj_reward (4)").gameObject.AddBehaviour<_FemaleChargeRewardItem>(),
            _rewardRoot.Find("List/Obj_reward (5)").gameObject.AddBehaviour<_FemaleChargeRewardItem>(),
            _rewardRoot.Find("List/Obj_reward (6)").gameObject.AddBehaviour<_FemaleChargeRewardItem>(),
            _rewardRoot.Find("List/Obj_reward (7)").gameObject.AddBehaviour<_FemaleChargeRewardItem>(),
            _rewardRoot.Find("List/Obj_reward (8)").gameObject.AddBehaviour<_FemaleChargeRewardItem>(),
            _rewardRoot.Find("List/Obj_reward (9)").gameObject.AddBehaviour<_FemaleChargeRewardItem>()
        };

        _chargeLeft = bg01.Find<Text>("Text_charge", true);
        _progressSlider = bg01.Find<Slider>("Loading/Slider", true);
        var fillImageRect = bg01.Find<RectTransform>("Loading/Slider/Fill Area", true);
        _width = fillImageRect.rect.width;
        _frameEff = bg01.Find("Loading/pfb_zap_line").gameObject;
        _progressEff = bg01.Find("Loading/Slider/pfb_loading_flare");
        _progressEff2 = bg01.Find("Loading/Slider/pfb_loading_flare (1)");
        _progress = bg01.Find<Text>("Loading/Slider/Text_progress", true);
        _price = bg01.Find<Text>("Cost/Text_price", true);
        _cost = bg01.Find("Cost").gameObject;
        _chargeBtn = bg01.Find<Button>("Btn_charge", true);
        _chargeText = bg01.Find<Text>("Btn_charge/Text", true);
        _claim = bg01.Find<Button>("Banner/Mask/Reward/Btn_claim", true);
        _note = bg01.Find("Banner/Mask/Note");

        // First snapshot, so the first OnShow(true) compares against real data rather than field
        // defaults.
        _canGetReward = Singleton<FemaleCaptainInfo>.Instance.CanGetReward();
        _progressNum = Singleton<FemaleCaptainInfo>.Instance.Info.progress;
        _progressLv = Singleton<FemaleCaptainInfo>.Instance.GetProgressLv();

        for (int i = 0; i < _captHeadsEff.Length; i++)
        {
            // Head rings stay off until a reward flight from that head starts.
            _captHeadsEff[i].gameObject.SetActive(false);
        }

        _animator = transform.Find<Animator>("Main_01/Bg_01/pfb_uieff_3body/Eff_3body/eff_zhanshi", true);
        _nextPeriod = transform.Find("PeriodChange").gameObject;
        _nextPeriod.SetActive(false);

        // The second flare rests at X 0, the start of its sweep in SetSliderEffMove.
        _progressEff2.localPosition = new Vector3(0, _progressEff2.localPosition.y, 0);

        // Every raycaster SetViewClick toggles, so the whole panel, the Main_02 parts included,
        // ignores input during the period-change effect.
        _raycastList = new List<GraphicRaycaster>()
        {
            transform.GetComponent<GraphicRaycaster>(),
            transform.Find<GraphicRaycaster>("Main_01/Canvas", true),
            transform.Find<GraphicRaycaster>("Main_02/Banner", true),
            transform.Find<GraphicRaycaster>("Main_02/Hero", true),
            transform.Find<GraphicRaycaster>("Main_02/Inf", true),
        };

        AddListener();
    }

    /// <summary>
    /// A click is accepted only if at least DeltaFrameCount (5) frames passed since the last
    /// accepted one, e.g. accepted at frame 100, rejected at 103, accepted at 105; rejected clicks
    /// do not move the reference frame.
    /// </summary>
    private bool CheckDeltaFrame()
    {
        var curFrame = Time.frameCount;
        if (curFrame - _lastClickFrame < DeltaFrameCount)
        {
            return false;
        }
        _lastClickFrame = curFrame;
        return true;
    }

    private void AddListener()
    {
        _chargeBtn.onClick.AddListener(() =>
        {
            if (!CheckDeltaFrame())
            {
                return;
            }
            Singleton<FemaleCaptainInfo>.Instance.Charge();
        });
        // Claim requests are sent only while rewards are claimable, and no callback is passed.
        _claim.onClick.AddListener(() =>
        {
            if (Singleton<FemaleCaptainInfo>.Instance.CanGetReward())
            {
                Singleton<FemaleCaptainInfo>.Instance.GetChargeReward(null);
            }
        });
    }

    /// <summary>
    /// byRefresh is true when redrawing after a data change; then growth, level and reward-state
    /// changes are animated, otherwise widgets are put straight at their end state.
    /// </summary>
    public void OnShow(bool byRefresh = false)
    {
        var info = Singleton<FemaleCaptainInfo>.Instance.Info;
        // When progress grew on a refresh, resetting effects and head highlights is left to the
        // sequence, so the old state stays visible while rewards fly.
        if (!byRefresh || !ProgressGrown())
        {
            SetEffDefault(info);
            SetNextHightCapt();
        }

        SetEffOrder();

        // Pending fly data is taken once and cleared so a later show does not replay it.
        var flyReward = Singleton<FemaleCaptainInfo>.Instance.GetShowedData();
        Singleton<FemaleCaptainInfo>.Instance.ClearShowedData();

        // Completing rather than killing the old sequence runs its OnComplete callbacks, so flares
        // hide, head rings turn off and flying icons return to the pool before new tweens start.
        if (_seq != null && _seq.IsPlaying())
        {
            _seq.Complete();
        }
        _seq = DOTween.Sequence();

        // 自动领取情况下, 立刻清除图标
        if (info.auto_get == 1)
        {
            ClearTopRewardUi();
        }

        // Runs on every show, so the idle clip matches the level before any transition appended
        // below.
        SetAnimatorClip();

        SetMidHead();
        SetBottomView(info);

        // FlyReward also reparses the claimable items that the callback appended below reads, so
        // it must come before that callback.
        FlyReward(flyReward);

        SetTopViewAnim(byRefresh);
        // Appended after the flights, so the top slots and head highlights switch only when the
        // icons land.
        _seq.AppendCallback(() =>
        {
            RefreshTopReward();
            SetNextHightCapt();
        });

        SetSliderFrameEff(byRefresh);

        // Must be checked before the snapshot fields are overwritten at the end of this method.
        if (ProgressLvChange())
        {
            _seq.AppendCallback(TransitionAnim);
        }
        SetPeridChangeEff();
        SetSliderEffMove(info.progress, byRefresh);
        SetSliderEffPos(info.progress, byRefresh);
        SetSliderValue(byRefresh);

        // Snapshot for the next refresh comparison.
        _canGetReward = Singleton<FemaleCaptainInfo>.Instance.CanGetReward();
        _progressLv = Singleton<FemaleCaptainInfo>.Instance.GetProgressLv();
        _progressNum = Singleton<FemaleCaptainInfo>.Instance.Info.progress;
    }

    private HashSet<int> _collect = new HashSet<int>();
    /// <summary>
    /// Parses next_highlight_info, e.g. "1,3" gives {1, 3}; the same set instance is cleared and
    /// returned on each call, and a non-numeric entry makes int.Parse throw.
    /// </summary>
    private HashSet<int> GetNextHightlightCapts()
    {
        _collect.Clear();
        var info = Singleton<FemaleCaptainInfo>.Instance.Info;
        if (!string.IsNullOrEmpty(info.next_highlight_info))
        {
            var stuArr = info.next_highlight_info.Split(',');
            foreach (var item in stuArr)
            {
                var index = int.Parse(item);
                _collect.Add(index);
            }
        }
        return _collect;
    }

    /// <summary>
    /// Full alpha for heads in the highlight set, 0.5 for the rest; with {1, 3}, head 2 is dimmed.
    /// </summary>
    private void SetNextHightCapt()
    {
        var hightLightCapts = GetNextHightlightCapts();
        for (int i = 1; i <= 3; i++)
        {
            if (hightLightCapts.Contains(i))
            {
                SetHeadAlpha(i, 1);
            }
            else
            {
                SetHeadAlpha(i, 0.5f);
            }
        }
    }

    /// <summary>
    /// Completing the sequence applies end states and callbacks; on a period change, fresh info is
    /// requested as the panel closes.
    /// </summary>
    public void Close()
    {
        if (_seq != null && _seq.IsPlaying())
        {
            _seq.Complete();
        }

        if(Singleton<FemaleCaptainInfo>.Instance.Info.periodChange)
        {
            Singleton<FemaleCaptainInfo>.Instance.GetFemaleCaptainInfo(null);
        }
    }

    private void HideAllCaptHeads()
    {
        for (int i = 1; i <= 3; i++)
        {
            SetHeadAlpha(i, 0.5f);
        }
    }

    /// <summary>
    /// index 1 to 3 maps to node Hero/01 to Hero/03 by prefixing "0", so it only works for
    /// single-digit indices.
    /// </summary>
    private void SetHeadAlpha(int index,float alpha)
    {
        var captHead = transform.Find("Main_01/Canvas/Hero/0" + index);
        captHead.Find<Image>("Img_outRound", true).color = new Color(1, 1, 1, alpha);
        captHead.Find<Image>("Img_head", true).color = new Color(1, 1, 1, alpha);
        captHead.Find<Image>("Img_inRound", true).color = new Color(1, 1, 1, alpha);
        captHead.Find<Image>("Img_line", true).color = new Color(1, 1, 1, alpha);
        captHead.Find<Image>("Img_corner", true).color = new Color(1, 1, 1, alpha);
    }

    /// <summary>
    /// Runs only on a refresh where progress grew: the second flare sweeps from X 0 to the new fill
    /// end over 0.8s, then hides and goes back to 0 for the next sweep.
    /// </summary>
    private void SetSliderEffMove(int progress, bool byRefresh)
    {
        if (!byRefresh)
        {
            return;
        }

        if (!ProgressGrown())
        {
            return;
        }

        var progressPercent = (float)progress / FemaleCaptainInfo.FullProgress;
        var percent = GetSliderValue(progressPercent);
        var eveDis = percent * _width;
        var tween = _progressEff2.DOLocalMoveX(eveDis, 0.8f, false).OnStart(() =>
        {
            _progressEff2.gameObject.SetActive(true);
        }).OnComplete(() =>
        {
            _progressEff2.gameObject.SetActive(false);
            _progressEff2.localPosition = new Vector3(0, _progressEff2.localPosition.y, 0);
        });
        _seq.Join(tween);
    }

    /// <summary>
    /// The int tween from 0 to 10 does nothing but time 2 seconds, during which the frame effect is
    /// shown.
    /// </summary>
    private void SetSliderFrameEff(bool byRefresh)
    {
        if (byRefresh)
        {
            if (ProgressGrown())
            {
                var value = 0;
                var endValue = 10;

                var tween = DOTween.To(() => value, x => value = x, endValue, 2f).OnStart(() =>
                {
                    _frameEff.SetActive(true);
                }).OnComplete(() =>
                {
                    _frameEff.SetActive(false);
                });

                _seq.Join(tween);
            }
        }
    }

    /// <summary>
    /// Same timer tween, 5 seconds long and inserted at time 0 so it overlaps everything else; the
    /// panel takes no clicks for that span and the sequence lasts at least 5 seconds.
    /// </summary>
    private void SetPeridChangeEff()
    {
        var curPeriodInfo = Singleton<FemaleCaptainInfo>.Instance.Info;
        if (curPeriodInfo.periodChange)
        {
            var value = 0;
            var endValue = 10;

            var tween = DOTween.To(() => value, x => value = x, endValue, 5f).OnStart(() =>
            {
                _nextPeriod.SetActive(true);
                SetViewClick(false);

                Game.Instance.AudioManager.PlaySound(AudioType.Sound, 156, 1f, 0f, 0f, 1f, true);
            }).OnComplete(() =>
            {
                _nextPeriod.SetActive(false);
                SetViewClick(true);
            });

            _seq.Insert(0, tween);
        }
    }

    /// <summary>
    /// Resets effects to idle; the main flare shows only once progress is above zero.
    /// </summary>
    private void SetEffDefault(P_CaptainPeriod info)
    {
        _nextPeriod.SetActive(false);
        _frameEff.SetActive(false);
        _progressEff2.gameObject.SetActive(false);
        _progressEff.gameObject.SetActive(info.progress > 0);

        for (int i = 0; i < _captHeadsEff.Length; i++)
        {
            _captHeadsEff[i].SetActive(false);
        }
    }

    /// <summary>
    /// True only when live progress exceeds the snapshot; a drop, such as a reset, counts as no
    /// growth.
    /// </summary>
    private bool ProgressGrown()
    {
        var info = Singleton<FemaleCaptainInfo>.Instance.Info;
        if (info.progress > _progressNum)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// The main flare tracks the fill end: tweened there on a refresh, placed directly otherwise.
    /// </summary>
    private void SetSliderEffPos(int progress, bool byRefresh)
    {
        var progressPercent = (float)progress / FemaleCaptainInfo.FullProgress;
        var percent = GetSliderValue(progressPercent);
        var eveDis = percent * _width;
        if (byRefresh)
        {
            var tween = _progressEff.DOLocalMoveX(eveDis, 0.8f, false).OnStart(() =>
            {
                _progressEff.gameObject.SetActive(progress > 0);
            });
            _seq.Join(tween);
        }
        else
        {
            _progressEff.gameObject.SetActive(progress > 0);
            _progressEff.localPosition = new Vector3(eveDis, _progressEff.localPosition.y, 0);
        }
    }

    /// <summary>
    /// Maps progress fraction p to p*96/99 + 3/99, so any nonzero progress fills at least 3/99 of
    /// the bar: 0 stays 0, 0.5 gives 51/99, about 0.515, and 1 gives 1.
    /// </summary>
    private float GetSliderValue(float percent)
    {
        // Values within 0.001 of zero count as empty, so the 3/99 minimum is not added.
        if (System.Math.Abs(percent) < 0.001)
        {
            return 0;
        }
        float offsetPercent = percent * 96f / 99f;
        float offsetLength = 3f / 99f;
        float res = offsetPercent + offsetLength;
        return res;
    }

    /// <summary>
    /// Puts the inner canvas and the period-change canvas two orders above this object's canvas;
    /// nothing changes if this object has none.
    /// </summary>
    private void SetEffOrder()
    {
        var parentCanvas = gameObject.GetComponent<Canvas>();
        if (parentCanvas != null)
        {
            _canvas.sortingOrder = parentCanvas.sortingOrder + 2;
            _nextPeriod.GetComponent<Canvas>().sortingOrder = parentCanvas.sortingOrder + 2;
            _canvas.sortingLayerID = 0;
        }
    }

    private void SetAnimatorClip()
    {
        var progressLv = Singleton<FemaleCaptainInfo>.Instance.GetProgressLv();
        _animator.SetInteger("StartCondition", progressLv);
    }

    /// <summary>
    /// Sets ToCondition to the new level; OnShow appends this to the sequence only when the level
    /// changed.
    /// </summary>
    private void TransitionAnim()
    {
        var progressLv = Singleton<FemaleCaptainInfo>.Instance.GetProgressLv();
        _animator.SetInteger("ToCondition", progressLv);
    }

    public void Reshow()
    {
        SetAnimatorClip();
    }

    private bool ProgressLvChange()
    {
        return _progressLv != Singleton<FemaleCaptainInfo>.Instance.GetProgressLv();
    }

    /// <summary>
    /// On a refresh where claimability changed, the note and reward row slide over _switchTs;
    /// otherwise they are placed. While rewards are claimable now or later, the note goes up to 128
    /// and the reward row to _appearY; otherwise the note shows and the reward row drops to -128.
    /// </summary>
    private void SetTopViewAnim(bool byRefresh)
    {
        if (byRefresh)
        {
            if (RewardStateChange())
            {
                if (Singleton<FemaleCaptainInfo>.Instance.CanGetReward() || Singleton<FemaleCaptainInfo>.Instance.CanGetRewardLater())
                {
                    var noteTween = _note.DOLocalMoveY(_upDisappearY, _switchTs, false);
                    var rewardTween = _rewardRoot.DOLocalMoveY(_appearY, _switchTs, false);
                    _seq.Join(noteTween).Join(rewardTween);
                }
                else
                {
                    var noteTween = _note.DOLocalMoveY(_appearY, _switchTs, false);
                    var rewardTween = _rewardRoot.DOLocalMoveY(_downDisappearY, _switchTs, false);
                    _seq.Join(noteTween).Join(rewardTween);
                }
                return;
            }
        }

        if (Singleton<FemaleCaptainInfo>.Instance.CanGetReward() || Singleton<FemaleCaptainInfo>.Instance.CanGetRewardLater())
        {
            _note.localPosition = new Vector3(0, _upDisappearY, 0);
            _rewardRoot.localPosition = new Vector3(0, _appearY, 0);
        }
        else
        {
            _note.localPosition = new Vector3(0, _appearY, 0);
            _rewardRoot.localPosition = new Vector3(0, _downDisappearY, 0);
        }
    }

    private P_Item[] _canGetItems = new P_Item[0];
    /// <summary>
    /// flyReward maps a captain position key ("1" to "3") to a 1-based slot in can_get_rewards;
    /// each entry takes a pooled icon, starts it at that captain's head and flies it to its slot.
    /// </summary>
    private void FlyReward(Dictionary<string, int> flyReward)
    {
        var canGetStr = Singleton<FemaleCaptainInfo>.Instance.Info.can_get_rewards;
        _canGetItems = GlobalUtils.ParseItem(canGetStr);

        // _canGetItems is refreshed before this return so RefreshTopReward still sees current
        // items when nothing flies.
        if (flyReward == null || flyReward.Count == 0)
        {
            return;
        }

        Game.Instance.AudioManager.PlaySound(AudioType.Sound, 155, 1f, 0f, 0f, 1f, true);

        _seq.AppendCallback(() =>
        {
            HideAllCaptHeads();
        });

        foreach (var item in flyReward)
        {
            var flyRewardItem = _pool.Get();
            var posIndex = int.Parse(item.Key);
            var index = item.Value;
            // Guards the 1-based slot against the parsed item count.
            if (index > _canGetItems.Length)
            {
                throw new System.Exception("charge_captains_reward index > can_get_rewards count");
            }
            var rewardItem = _canGetItems[index - 1];
            flyRewardItem.Refresh(rewardItem);
            flyRewardItem.transform.position = _captHeads[posIndex - 1].transform.position;
            // Slot X positions run 58 apart from -303: slot 1 at -303, slot 3 at -187, slot 10 at
            // 219.
            var endPos = new Vector3(-303 + (index - 1) * 58, 0, 0);
            // The head's ring effect shows while its icon flies; the icon goes back to the pool on
            // landing.
            var tween = flyRewardItem.transform.DOLocalMove(endPos, _flyTs, false).SetEase(Ease.OutCubic).OnStart(() =>
            {
                _captHeadsEff[posIndex - 1].SetActive(true);
            }).OnComplete(() =>
            {
                _captHeadsEff[posIndex - 1].SetActive(false);
                _pool.Put(flyRewardItem);
            });
            _seq.Join(tween);
        }
    }

    /// <summary>
    /// Slot i shows the i-th claimable item; slots past the item count are emptied.
    /// </summary>
    private void RefreshTopReward()
    {
        for (int i = _rewardList.Length - 1; i >= 0; i--)
        {
            if (_canGetItems.Length > i)
            {
                _rewardList[i].Refresh(_canGetItems[i]);
            }
            else
            {
                _rewardList[i].Refresh(null);
            }
        }
    }

    /// <summary>
    /// Empties all ten slots, used when rewards are claimed automatically.
    /// </summary>
    private void ClearTopRewardUi()
    {
        for (int i = _rewardList.Length - 1; i >= 0; i--)
        {            
            _rewardList[i].Refresh(null);
        }
    }

    /// <summary>
    /// Compares live claimability with the snapshot from the last show.
    /// </summary>
    private bool RewardStateChange()
    {
        return _canGetReward != Singleton<FemaleCaptainInfo>.Instance.CanGetReward();
    }

    /// <summary>
    /// Head i shows the photo for charge index i + 1.
    /// </summary>
    private void SetMidHead()
    {
        for (int i = 0; i < _captHeads.Length; i++)
        {
            var chargeCid = Singleton<FemaleCaptainInfo>.Instance.GetChargeCidByIndex(i + 1);
            _captHeads[i].sprite = Cfg.Captain.GetCaptainPhoto(chargeCid, 1);
        }
    }

    /// <summary>
    /// Free charges use sprite btn_332 and a daily counter, paid ones btn_331 with the price;
    /// during a period change the button is hidden in either case.
    /// </summary>
    private void SetBottomView(P_CaptainPeriod info)
    {
        if (Singleton<FemaleCaptainInfo>.Instance.CanFreeCharge())
        {
            _chargeBtn.gameObject.SetActive(true);
            _chargeBtn.image.sprite = JDResources.Load<Sprite>("Button/btn_332");
            _chargeText.text = Lang.Get("免费充能");
            _cost.SetActive(false);
            _chargeLeft.text = Lang.Get("今日免费充能次数 {0}/{1}", info.free_draw_count, FemaleCaptainInfo.DayFreeCharge);
        }
        else
        {
            _chargeBtn.gameObject.SetActive(true);
            _chargeBtn.image.sprite = JDResources.Load<Sprite>("Button/btn_331");
            _chargeText.text = Lang.Get("充能");
            _cost.SetActive(true);
            _price.text = FemaleCaptainInfo.ChargeCost.ToString();
            _chargeLeft.text = string.Empty;
        }

        if (info.periodChange)
        {
            _chargeBtn.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// On a refresh the slider only animates upward; a lower value, such as after a period reset,
    /// is set directly.
    /// </summary>
    private void SetSliderValue(bool byRefresh)
    {
        var info = Singleton<FemaleCaptainInfo>.Instance.Info;

        var progressPercent = (float)info.progress / FemaleCaptainInfo.FullProgress;
        var percent = GetSliderValue(progressPercent);

        if (byRefresh && percent > _progressSlider.value)
        {
            var tween = DOTween.To(() => _progressSlider.value, (float v) => { _progressSlider.value = v; }, percent, 0.8f)
                .OnStart(() =>
                {
                    _progress.text = Lang.Get("{0}/{1}", info.progress, FemaleCaptainInfo.FullProgress);
                });
            _seq.Join(tween);
        }
        else
        {
            _progressSlider.value = percent;
            _progress.text = Lang.Get("{0}/{1}", info.progress, FemaleCaptainInfo.FullProgress);
        }
    }

    public void SetVisible(bool visible)
    {
        _main.SetActive(visible);
    }

    public void SetViewClick(bool canClick)
    {
        for (int i = 0; i < _raycastList.Count; i++)
        {
            _raycastList[i].enabled = canClick;
        }
    }

    /// <summary>
    /// Copies of the Fly_reward template are parented under the inner canvas's Banner, so the local
    /// end positions in FlyReward are relative to Banner.
    /// </summary>
    private _FemaleChargeRewardItem CreateFlyReward()
    {
        var flyReward = Instantiate(_flyReward, _canvas.transform.Find("Banner")).AddBehaviour<_FemaleChargeRewardItem>();
        return flyReward;
    }

    private void PushFlyReward(_FemaleChargeRewardItem behavior)
    {
        behavior.gameObject.SetActive(false);
    }

    private void PopFlyReward(_FemaleChargeRewardItem behavior)
    {
        behavior.gameObject.SetActive(true);
    }
}

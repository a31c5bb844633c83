/*
 * Runs a lucky-draw dialog for one entrust type. It shows a 12-slot prize board, five milestone
 * boxes, a countdown or discount line, and buy-1 and buy-5 buttons. A purchase sets the mask and
 * _isDrawing, then asks LuckDrawInfo for a draw; its callback, ShowDrawResult, maps the reward
 * string to board slots and starts a coroutine that cycles highlight effects before stopping on
 * the results and opening the "Get" panel. Most methods refetch _luckDraw from the LuckDrawInfo
 * singleton before reading it. OnShow must run first to set _type, and the per-second tick and
 * update event then keep the view current.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class _D_LuckDraw : Dialog
{
    /// <summary>
    /// Board slots: index 0 shows the rare reward and 1 to 11 the normal rewards; the draw
    /// animations step through these same 12 indexes modulo 12.
    /// </summary>
    private GameObject[] _luckDrawList;
    private Text _luckValue;
    private Text _tipText;
    /// <summary>
    /// Milestone box widgets, paired by index with _boxList entries in UpdateRewards.
    /// </summary>
    private GameObject[] _rewardList;
    private Button _buy1;
    private Button _buy5;
    private Text _timeText;
    /// <summary>
    /// Highlight objects in the same order as _luckDrawList, so an index from GetIndexOfReward
    /// selects the matching slot's effect.
    /// </summary>
    private GameObject[] _effectGoList;
    private Text _tittle;
    private Button _helpBtn;
    private GameObject _maskGo;
    /// <summary>
    /// Materials of the two luck-bar images; UpdateDesc writes the luck ratio into their "_Value"
    /// float.
    /// </summary>
    private Material _mat1;
    private Material _mat2;

    private CanvasGroup _getGo;
    /// <summary>
    /// Five result slots in the Get panel; slots beyond the number of parsed rewards are hidden.
    /// </summary>
    private Transform[] _itemGo;
    private Button _buyGgainBtn;
    private Button _okBtn;
    private Button _cancelBtn;
    private GameObject _effectGo1;
    private GameObject _effectGo2;

    private GameObject _objSkipAnime;
    private Button _btnSkipAnime;
    private GameObject _objSkipCheck;

    /// <summary>
    /// Current fade of the Get panel, kept so a new fade can kill a running one.
    /// </summary>
    private Tween _tween;

    /// <summary>
    /// Box ids from config; UpdateRewards reads one per widget, so the list needs at least five
    /// entries.
    /// </summary>
    private List<int> _boxList;
    private List<int> _indexList;

    /// <summary>
    /// True from a purchase request until the draw animation ends; while set, the update event
    /// leaves the board alone so the slots under the animation are not swapped.
    /// </summary>
    private bool _isDrawing;
    /// <summary>
    /// Coroutine handles kept so a new result or Close can stop a running animation.
    /// </summary>
    private Coroutine _draw1;
    private Coroutine _draw5;
    /// <summary>
    /// Ship id captured in OnShow and passed when opening milestone boxes.
    /// </summary>
    private int _sid;
    private P_Entrust _luckDraw;
    /// <summary>
    /// Rare reward from the last board rebuild, used to mark the rare item among the results.
    /// </summary>
    private P_Item _rareItem;
    private bool _isChinese;
    /// <summary>
    /// Integer discount read once from config in InitRef.
    /// </summary>
    private int _discount;
    private EntrustType _type;

    /// <summary>
    /// Chinese shows the raw number; otherwise it becomes percent off, e.g. _discount 8 gives 1 -
    /// 0.8 = 0.2, formatted by "P0" as 20% with a culture's percent style.
    /// </summary>
    private string TranslateDiscount
    {
        get
        {
            return _isChinese ? _discount.ToString() : (1-(_discount/10f)).ToString("P0");
        }
    }

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void InitRef()
    {
        // Only an exact "zh" value, or no saved value, counts as Chinese.
        var langCode = PlayerPrefs.GetString("lang", "zh");
        _isChinese = langCode == "zh";

        _getGo = UguiExtension.Find<CanvasGroup>(transform, "Get", true);
        _itemGo = new[]
        {
            transform.Find("Get/Content/Icon0"),
            transform.Find("Get/Content/Icon1"),
            transform.Find("Get/Content/Icon2"),
            transform.Find("Get/Content/Icon3"),
            transform.Find("Get/Content/Icon4")
        };
        _okBtn = UguiExtension.Find<Button>(transform, "Get/Btns/OkBtn", true);
        _buyGgainBtn = UguiExtension.Find<Button>(transform, "Get/Btns/ReOpen", true);
        _cancelBtn = UguiExtension.Find<Button>(transform, "Get/CloseBtn", true);
        _luckDrawList = new[]
        {
            UguiExtension.Find<GameObject>(transform, "Main/Content/Icon1", true),
            UguiExtension.Find<GameObject>(transform, "Main/Content/Icon2", true),
            UguiExtension.Find<GameObject>(transform, "Main/Content/Icon3", true),
            UguiExtension.Find<GameObject>(transform, "Main/Content/Icon4", true),
            UguiExtension.Find<GameObject>(transform, "Main/Content/Icon5", true),
            UguiExtension.Find<GameObject>(transform, "Main/Content/Icon6", true),
            UguiExtension.Find<GameObject>(transform, "Main/Content/Icon7", true),
            UguiExtension.Find<GameObject>(transform, "Main/Content/Icon8", true),
            UguiExtension.Find<GameObject>(transform, "Main/Content/Icon9", true),
            UguiExtension.Find<GameObject>(transform, "Main/Content/Icon10", true),
            UguiExtension.Find<GameObject>(transform, "Main/Content/Icon11", true),
            UguiExtension.Find<GameObject>(transform, "Main/Content/Icon12", true)
        };

        _effectGoList = new[]
        {
            UguiExtension.Find<GameObject>(transform, "Main/Content/Icon1/Effect", true),
            UguiExtension.Find<GameObject>(transform, "Main/Content/Icon2/Effect", true),
            UguiExtension.Find<GameObject>(transform, "Main/Content/Icon3/Effect", true),
            UguiExtension.Find<GameObject>(transform, "Main/Content/Icon4/Effect", true),
            UguiExtension.Find<GameObject>(transform, "Main/Content/Icon5/Effect", true),
            UguiExtension.Find<GameObject>(transform, "Main/Content/Icon6/Effect", true),
            UguiExtension.Find<GameObject>(transform, "Main/Content/Icon7/Effect", true),
            UguiExtension.Find<GameObject>(transform, "Main/Content/Icon8/Effect", true),
            UguiExtension.Find<GameObject>(transform, "Main/Content/Icon9/Effect", true),
            UguiExtension.Find<GameObject>(transform, "Main/Content/Icon10/Effect", true),
            UguiExtension.Find<GameObject>(transform, "Main/Content/Icon11/Effect", true),
            UguiExtension.Find<GameObject>(transform, "Main/Content/Icon12/Effect", true)
        };
        _luckValue = UguiExtension.Find<JDText>(transform, "Main/Content/TextData", true);
        _tipText = UguiExtension.Find<JDText>(transform, "Main/TextTimes", true);

        _rewardList = new[]
        {
            UguiExtension.Find<GameObject>(transform, "Main/Rewards/1", true),
            UguiExtension.Find<GameObject>(transform, "Main/Rewards/2", true),
            UguiExtension.Find<GameObject>(transform, "Main/Rewards/3", true),
            UguiExtension.Find<GameObject>(transform, "Main/Rewards/4", true),
            UguiExtension.Find<GameObject>(transform, "Main/Rewards/5", true)
        };
        _buy1 = UguiExtension.Find<Button>(transform, "Main/Buy1", true);
        _buy5 = UguiExtension.Find<Button>(transform, "Main/Buy5", true);
        _timeText = UguiExtension.Find<Text>(transform, "Main/TimeText", true);
        _helpBtn = UguiExtension.Find<Button>(transform, "Main/Content/Help", true);
        _tittle = UguiExtension.Find<JDText>(transform, "Main/Title", true);
        _maskGo = UguiExtension.Find<GameObject>(transform, "MaskBtn", true);
        _effectGo1 = UguiExtension.Find<GameObject>(transform, "Main/Content/Effect1", true);
        _effectGo2 = UguiExtension.Find<GameObject>(transform, "Main/Content/Effect2", true);
        _mat1 = _effectGo1.GetComponent<Image>().material;
        _mat2 = _effectGo2.GetComponent<Image>().material;

        _objSkipAnime = transform.Find("Get/SkipAnime").gameObject;
        _btnSkipAnime = UguiExtension.Find<Button>(transform, "Get/SkipAnime/Button", true);
        _objSkipCheck = transform.Find("Get/SkipAnime/Button/CheckBtn").gameObject;

        // Read once here, so TranslateDiscount uses this value for the dialog's lifetime.
        _discount = Cfg.FuncAttr.GetIntAttrByName("entrust_discount");
    }

    /// <summary>
    /// Wires buttons, the update event and the per-second tick once per dialog instance; _boxList
    /// is loaded here too, before any OnShow.
    /// </summary>
    protected override void OnCreate()
    {
        _buy1.onClick.SetListener(() => { OnClickBuyBtn(1); });
        _buy5.onClick.SetListener(() => { OnClickBuyBtn(5); });
        _okBtn.onClick.SetListener(() =>
        {
            AudioManager.Instace.PlaySoundOfNormalBtn();
            DoShowEffect(false);
        });
        _cancelBtn.onClick.SetListener(Close);

        _helpBtn.onClick.SetListener(() =>
        {
            DialogManager.Show<_D_Tips_HelpDesc>().OnShow(HelpType.LuckDraw, _helpBtn.transform.position,
                Direction.RightDown, 450);
        });

        // Flips prompt flag 68 and redraws the checkmark; DoDraw plays the five-draw animation
        // only while this flag is true.
        _btnSkipAnime.onClick.AddListener(() =>
        {
            var newPrompt = Singleton<PromptInfo>.Instance.GetValue(68);
            newPrompt = !newPrompt;
            Singleton<PromptInfo>.Instance.SetPrompt(68, newPrompt);

            DoShowSkipBtn(true);
        });

        // If the entrust for this type no longer exists the dialog closes; otherwise text and
        // boxes refresh, and the board only when no draw is animating.
        AddEvent(EventCenter.Instance.LuckDrawUpdate, () =>
        {
            if (IsShowing)
            {
                if (Singleton<LuckDrawInfo>.Instance.GetEntrustByType(_type) == null)
                {
                    Close();
                    return;
                }
                
                _OnShow();
                if (!_isDrawing)
                {
                    UpdateContent();
                }
            }
        });
        // Fires every second; UpdateTime returns early while the dialog is hidden.
        TimeManager.Instance.TimePassSecond += UpdateTime;
        _boxList = Cfg.EntrustPool.GetBoxList();
    }


    /// <summary>
    /// Precondition: an entrust of this type must exist, because ShipId is read from the lookup
    /// with no null check. Resets the drawing flag, refreshes every section, and hides the Get
    /// panel at alpha 0 so the first fade-in starts from transparent.
    /// </summary>
    public void OnShow(EntrustType type)
    {
        _type = type;
        _sid = Singleton<LuckDrawInfo>.Instance.GetEntrustByType(type).ShipId;
        _isDrawing = false;

        UpdateDesc();
        UpdateContent();
        UpdateRewards();
        UpdateTime(0);
        _getGo.alpha = 0;
        _getGo.gameObject.SetActive(false);
    }

    /// <summary>
    /// Partial refresh for the update event; the board is handled separately so a running draw is
    /// not disturbed.
    /// </summary>
    private void _OnShow()
    {
        UpdateDesc();
        UpdateRewards();
    }

    /// <summary>
    /// Shows either the discount line or the period countdown. Because the discount branch returns
    /// early, the price-label check at the end runs only while no discount is active.
    /// </summary>
    private void UpdateTime(long nowTs)
    {
        if (IsShowing)
        {
            _luckDraw = Singleton<LuckDrawInfo>.Instance.GetEntrustByType(_type);

            if(_luckDraw == null) return;
            
            // Discount text needs both remaining discount draws and a non-negative discount time.
            if (_luckDraw.Data.discount_num > 0 && _luckDraw.DiscountLeftTime >= 0)
            {
                _timeText.text = Lang.Get("{0}次夺宝限时{1}折！剩余{2}", _luckDraw.Data.discount_num, TranslateDiscount, GLobal.TimeFormat(_luckDraw.DiscountLeftTime));
                return;
            }
            else
            {
                var seconds = _luckDraw.DrawLeftTime;
                if (seconds >= 0)
                {
                    // Splits seconds into h:mm:ss, e.g. 3725 gives 3725/3600 = 1, 125/60 = 2,
                    // 3725%60 = 5, shown as 1:02:05.
                    _timeText.text = Lang.Get("本期倒计时 {0}:{1:D2}:{2:D2}", seconds / 3600,
                        seconds % 3600 / 60,
                        seconds % 60);
                }
                else
                {
                    _timeText.text = "";
                }
            }

            // Labels are rewritten only when Price1 differs from the cached _showPrice1, which
            // also refreshes the buy-again label.
            if (_showPrice1 != _luckDraw.Price1)
            {
                _showPrice1 = _luckDraw.Price1;
                _buy1.GetComponentInChildren<Text>().text = Lang.Get("{0} 买1次", _luckDraw.Price1);
                _buy5.GetComponentInChildren<Text>().text = Lang.Get("{0} 买5次", _luckDraw.Price5);
                RefreshButtonPrice();
            }
        }
    }

    /// <summary>
    /// Last Price1 written to the buy labels; UpdateDesc and UpdateTime both set it.
    /// </summary>
    private int _showPrice1 = 0;

    /// <summary>
    /// Chooses visuals, title and max-luck config key by draw type. The fill ratio is LuckValue
    /// divided by that max, e.g. 30 of 100 writes 0.3 into the material. Types other than Senior
    /// and Normal use the pool 3 key with the senior visuals.
    /// </summary>
    private void UpdateDesc()
    {
        _luckDraw = Singleton<LuckDrawInfo>.Instance.GetEntrustByType(_type);
        _tipText.text = Lang.Get("额外奖励：本期累计{0}次", _luckDraw.BoxCount);
        _showPrice1 = _luckDraw.Price1;
        _buy1.GetComponentInChildren<Text>().text = Lang.Get("{0} 买1次", _showPrice1);
        _buy5.GetComponentInChildren<Text>().text = Lang.Get("{0} 买5次", _luckDraw.Price5);
        if (_luckDraw.Type == LuckDrawType.SeniorDraw)
        {
            _effectGo1.SetActive(false);
            _effectGo2.SetActive(true);
            _tittle.text = Lang.Get("进阶夺宝");
            var max_luky_value = Cfg.FuncAttr.GetIntAttrByName("entrust_pool_2_max_luky_value");
            _mat2.SetFloat("_Value", (float) _luckDraw.LuckValue / max_luky_value);
            _luckValue.text = Lang.Get("进阶幸运值:{0}", _luckDraw.LuckValue);
        }
        else if (_luckDraw.Type == LuckDrawType.NormalDraw)
        {
            _effectGo1.SetActive(true);
            _effectGo2.SetActive(false);
            _tittle.text = Lang.Get("战舰夺宝");
            var max_luky_value = Cfg.FuncAttr.GetIntAttrByName("entrust_pool_1_max_luky_value");
            _mat1.SetFloat("_Value", (float) _luckDraw.LuckValue / max_luky_value);
            _luckValue.text = Lang.Get("幸运值:{0}", _luckDraw.LuckValue);
        }
        else
        {
            _effectGo1.SetActive(false);
            _effectGo2.SetActive(true);
            _tittle.text = Lang.Get("进阶夺宝");
            var max_luky_value = Cfg.FuncAttr.GetIntAttrByName("entrust_pool_3_max_luky_value");
            _mat2.SetFloat("_Value", (float) _luckDraw.LuckValue / max_luky_value);
            _luckValue.text = Lang.Get("进阶幸运值:{0}", _luckDraw.LuckValue);
        }
    }

    /// <summary>
    /// The checkmark shows while prompt flag 68 is false, that is, while the five-draw animation is
    /// skipped.
    /// </summary>
    private void DoShowSkipBtn(bool isShow)
    {
        if (isShow)
        {
            _objSkipAnime.SetActive(true);
            _objSkipCheck.SetActive(!Singleton<PromptInfo>.Instance.GetValue(68));
        }
        else
        {
            _objSkipAnime.SetActive(false);
        }
    }

    /// <summary>
    /// Blocks a five-draw while a discount is running with 1 to 4 discount draws left. If the
    /// prompt flag for Opcode.JIEYA is off, it buys at once when gold covers the price. If the flag
    /// is on, it opens a confirm dialog, saves the dialog's prompt choice, and checks gold only
    /// after Yes.
    /// </summary>
    private void OnClickBuyBtn(int count)
    {
        AudioManager.Instace.PlaySoundOfNormalBtn();

        var opcode = Opcode.JIEYA;
        _luckDraw = Singleton<LuckDrawInfo>.Instance.GetEntrustByType(_type);
        if (_luckDraw.DiscountLeftTime >= 0 && count == 5 && _luckDraw.Data.discount_num < 5 &&
            _luckDraw.Data.discount_num > 0)
        {
            Alert.Ok(Lang.Get("当前折扣次数不足5次"));
            return;
        }

        var price = count == 1 ? _luckDraw.Price1 : _luckDraw.Price5;
        var prompt = Uinfo.Instance.Prompt.GetValue((int)opcode);
        if (!prompt)
        {
            if (ItemHelper.IsCountEnough(ItemId.Gold, price))
            {
                // Mask and flag are set before the request so input is blocked and the update
                // event leaves the board alone until the animation ends.
                _maskGo.SetActive(true);
                _isDrawing = true;
                Singleton<LuckDrawInfo>.Instance.RequestDrawLuck(_luckDraw.ShipId, count, _luckDraw.IsDiscount,
                    reward => { ShowDrawResult(reward); });
            }
        }
        else
        {
            // The prompt argument passed is the current flag value; the Yes callback stores
            // whatever the dialog's setPrompt holds.
            var dialog = _AlertWithPrompt.YesNo(Lang.Get("确定花费{0}氪晶夺宝{1}次？", price, count), price, prompt);
            dialog.SetYesCallbackWithPrompt(() =>
            {
                Uinfo.Instance.Prompt.SetPrompt((int)opcode, dialog.setPrompt);
                if (ItemHelper.IsCountEnough(ItemId.Gold, price))
                {
                    _maskGo.SetActive(true);
                    _isDrawing = true;
                    dialog.Close();
                    Singleton<LuckDrawInfo>.Instance.RequestDrawLuck(_luckDraw.ShipId, count, _luckDraw.IsDiscount,
                        reward => { ShowDrawResult(reward); });
                }
                else
                {
                    dialog.Close();
                }
            });
        }
    }

    /// <summary>
    /// Clears the mask and all highlights, then rebuilds the board. Slot i takes NormalRewardList[i
    /// - 1], so that list needs at least 11 entries.
    /// </summary>
    private void UpdateContent()
    {
        _maskGo.SetActive(false);
        ShowDrawResultByPos(-1);
        _luckDraw = Singleton<LuckDrawInfo>.Instance.GetEntrustByType(_type);
        _rareItem = _luckDraw.RareReward;
        DefineLuckItem(_luckDrawList[0], _rareItem);
        for (var i = 1; i < _luckDrawList.Length; i++)
        {
            DefineLuckItem(_luckDrawList[i], _luckDraw.NormalRewardList[i - 1]);
        }
    }

    private void UpdateRewards()
    {
        for (var i = 0; i < _rewardList.Length; i++)
        {
            DefineRewardItem(_rewardList[i], _boxList[i]);
        }
    }

    /// <summary>
    /// Fills a board slot's icon, quality colour and count; clicking the icon opens an item tip at
    /// the icon's position.
    /// </summary>
    private void DefineLuckItem(GameObject go, P_Item item)
    {
        var icon = UguiExtension.Find<Image>(go.transform, "1/icon", true);
        var quality = UguiExtension.Find<Image>(go.transform, "1/Img_qua", true);
        var count = UguiExtension.Find<Text>(go.transform, "1/Text", true);
        var itemi = new ItemForShow(item.id, item.count);
        icon.sprite = itemi.GetIcon();
        quality.color = _ColorConfig.GetQuaColorHSV(itemi.GetQua());
        count.text = GLobal.NumFormat(itemi.GetCount());

        icon.GetComponent<Button>().onClick.SetListener(() =>
        {
            AudioManager.Instace.PlaySoundOfNormalBtn();

            DialogManager.Show<_D_ItemTip>().OnShow(item.id, item.count, icon.transform.position);
        });
    }

    /// <summary>
    /// Box widgets have three states. A box id in BoxRecordList shows the got overlay with its
    /// image and text. When BoxCount is below the box's required count, the overlay shows with
    /// image and text hidden and the click only previews. Otherwise the Sign effect shows and the
    /// click opens the box. For example, a box needing 10 draws is locked at BoxCount 7 and
    /// claimable at 10.
    /// </summary>
    private void DefineRewardItem(GameObject go, int boxId)
    {
        var countText = UguiExtension.Find<Text>(go.transform, "TextCount", true);
        var gotGo = UguiExtension.Find<GameObject>(go.transform, "Get", true);
        var btn = UguiExtension.Find<Button>(go.transform, "icon", true);
        var eff = UguiExtension.Find<GameObject>(go.transform, "Sign", true);

        var count = Cfg.EntrustPool.GetNum(boxId);

        // Preview is the default click; the claimable branch below replaces it.
        btn.onClick.SetListener(() =>
        {
            DialogManager.Show<_D_ShowRewards>()
                .PreviewBox(Cfg.EntrustPool.GetRewardById(boxId),
                    Lang.Get("{0}次夺宝宝箱", count));
        });

        _luckDraw = Singleton<LuckDrawInfo>.Instance.GetEntrustByType(_type);
        if (_luckDraw.BoxRecordList.Contains(boxId))
        {
            countText.gameObject.SetActive(false);
            gotGo.SetActive(true);
            UguiExtension.Find<GameObject>(gotGo.transform, "Image", true).SetActive(true);
            UguiExtension.Find<GameObject>(gotGo.transform, "Text", true).SetActive(true);
            eff.SetActive(false);
        }
        else
        {
            countText.text = Lang.Get("{0}次", count);
            countText.gameObject.SetActive(true);
            if (_luckDraw.BoxCount < count)
            {
                gotGo.SetActive(true);
                UguiExtension.Find<GameObject>(gotGo.transform, "Image", true).SetActive(false);
                UguiExtension.Find<GameObject>(gotGo.transform, "Text", true).SetActive(false);
                eff.SetActive(false);
            }
            else
            {
                eff.SetActive(true);
                gotGo.SetActive(false);
                btn.onClick.SetListener(() =>
                {
                    // After the server confirms, this widget is redrawn, which moves it to the
                    // claimed state when the id is now recorded.
                    Singleton<LuckDrawInfo>.Instance.RequestOpenBox(_sid, boxId, () =>
                    {
                        DefineRewardItem(go, boxId);
                    });
                });
            }
        }
    }

    /// <summary>
    /// Stops any running animation, refreshes text and boxes, clears highlights, then turns the
    /// reward string into board indexes. A single index runs the single-draw animation; any other
    /// count goes to DoDraw.
    /// </summary>
    private void ShowDrawResult(string rewards)
    {
        if (_draw1 != null)
        {
            _Scheduler.Instance.Stop(_draw1);
        }

        if (_draw5 != null)
        {
            _Scheduler.Instance.Stop(_draw5);
        }

        UpdateDesc();
        UpdateRewards();
        ShowDrawResultByPos(-1);
        _luckDraw = Singleton<LuckDrawInfo>.Instance.GetEntrustByType(_type);
        _indexList = _luckDraw.GetIndexOfReward(rewards);
        if (_indexList.Count == 1)
        {
            _draw1 = _Scheduler.Instance.StartCoroutine(DoDrawSingle(_indexList[0], rewards));
        }
        else
        {
            _draw5 = _Scheduler.Instance.StartCoroutine(DoDraw(_indexList, rewards));
        }
    }

    /// <summary>
    /// Turns on only the effect at index; -1 turns every effect off.
    /// </summary>
    private void ShowDrawResultByPos(int index)
    {
        for (int i = 0; i < _effectGoList.Length; i++)
        {
            if (index == i)
            {
                _effectGoList[i].SetActive(true);
            }
            else
            {
                _effectGoList[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Touches only the slot at index and leaves others as they are. With animation it enables the
    /// Animation and deactivates the slot after duration. Without it, it holds alpha at 1 and drops
    /// it to 0 after duration while the object stays active.
    /// </summary>
    private void ShowDrawResultByPos2(int index, float duration, bool PlayAnim = true)
    {
        for (int i = 0; i < _effectGoList.Length; i++)
        {
            var go = _effectGoList[i];
            if (index == i)
            {
                go.SetActive(true);
                if (PlayAnim)
                {
                    go.GetComponent<Animation>().enabled = true;
                    _Scheduler.Instance.PerformWithDelay(duration, () => { go.SetActive(false); });
                }
                else
                {
                    go.GetComponent<Animation>().enabled = false;
                    go.GetComponent<CanvasGroup>().alpha = 1;
                    _Scheduler.Instance.PerformWithDelay(duration,
                        () => { go.GetComponent<CanvasGroup>().alpha = 0; });
                }
            }
        }
    }


    /// <summary>
    /// Phase one spins fast from slot 0, one step per 0.03 s, for 0.6 s of real time. Phase two
    /// steps at 0.09 s until it reaches pos, e.g. i 8 and pos 3 visit 8 to 11 and 0 to 2. The
    /// result is then held for 1 s.
    /// </summary>
    private IEnumerator DoDrawSingle(int pos, string rewards)
    {
        var startTime = Time.realtimeSinceStartup;
        var i = 0;
        while (Time.realtimeSinceStartup <= startTime + 0.6f)
        {
            ShowDrawResultByPos2(i, 0.03f);
            yield return new WaitForSeconds(0.03f);
            i = (i + 1) % 12;
        }

        while (i != pos)
        {
            ShowDrawResultByPos2(i,0.1f);
            yield return new WaitForSeconds(0.09f);
            i = (i + 1) % 12;
        }

        ShowDrawResultByPos2(pos, 1f,false);
        yield return new WaitForSeconds(1f);
        ShowDrawResultByPos(-1);
        _maskGo.SetActive(false);
        _isDrawing = false;
        // ShowGetUI runs before UpdateContent because the rebuild replaces _rareItem with the new
        // rare reward, and the result slots must be compared against the one that was on the
        // board.
        ShowGetUI(rewards, _rareItem);
        UpdateContent();
    }

    /// <summary>
    /// Plays the animation only when prompt flag 68 is true; otherwise it goes straight to the
    /// results. Each result gets its own lap: i indexes posList and rises only when pos wraps to 0,
    /// and the step matching posList[i] pauses with a held highlight.
    /// </summary>
    private IEnumerator DoDraw(List<int> posList, string rewards)
    {
        if (Singleton<PromptInfo>.Instance.GetValue(68))
        {
            var i = 0;
            var pos = 0;
            // When the first result is slot 0, a full 12-step lap runs first so the first stop
            // does not happen on the very first step.
            if (posList[0] == pos)
            {
                while (i < 1)
                {
                    ShowDrawResultByPos2(pos,0.09f);
                    yield return new WaitForSeconds(0.08f);
                    pos = (pos + 1) % 12;
                    if (pos == 0)
                    {
                        i++;
                    }
                }
            }

            i = 0;
            while (true)
            {
                // Checked before the per-lap stop, so the last result is held and the loop ends
                // without the extra 0.6 s pause. For example, with posList [0, 4] the lap-0 stop
                // is at 0, and on lap 1 the loop ends at slot 4.
                if (pos == posList[posList.Count - 1] && i >= posList.Count - 1)
                {
                    ShowDrawResultByPos2(pos,0.8f,false);
                    break;
                }

                if (posList[i] == pos)
                {
                    ShowDrawResultByPos2(pos,0.8f,false);
                    yield return new WaitForSeconds(0.6f);
                }
                else
                {
                    ShowDrawResultByPos2(pos,0.09f);
                    yield return new WaitForSeconds(0.08f);
                }


                pos = (pos + 1) % 12;
                if (pos == 0)
                {
                    i++;
                }
            }


            yield return new WaitForSeconds(1f);
        }


        // Same order as the single draw: results are marked against the old rare item before
        // UpdateContent replaces it.
        ShowGetUI(rewards, _rareItem);
        ShowDrawResultByPos(-1);
        _maskGo.SetActive(false);
        _isDrawing = false;
        UpdateContent();
    }

    /// <summary>
    /// Stops any animation and clears the mask and flag, so no coroutine later calls ShowGetUI on a
    /// closed dialog.
    /// </summary>
    public override void Close()
    {
        base.Close();
        _maskGo.SetActive(false);
        if (_draw1 != null)
        {
            _Scheduler.Instance.Stop(_draw1);
        }

        if (_draw5 != null)
        {
            _Scheduler.Instance.Stop(_draw5);
        }

        _isDrawing = false;
    }

    /// <summary>
    /// Draw count of the last result, set by ShowGetUI and shown on the buy-again label.
    /// </summary>
    private int _count = 1;

    /// <summary>
    /// Rewrites the buy-again label; called from UpdateTime after a Price1 change.
    /// </summary>
    private void RefreshButtonPrice()
    {
        _buyGgainBtn.GetComponentInChildren<Text>().text = Lang.Get("{0}再抽{1}次", _luckDraw.Price1, _count);
    }

    /// <summary>
    /// Fades the Get panel in and parses the reward string. One item sets up a one-draw buy-again
    /// and hides the skip toggle; any other count sets up five and shows the toggle. It fills up to
    /// five slots and marks any item whose id and count both equal the rare item.
    /// </summary>
    private void ShowGetUI(string rewards, P_Item rareItem)
    {
        DoShowEffect(true);
        var items = GlobalUtils.ParseItem(rewards);
        _luckDraw = Singleton<LuckDrawInfo>.Instance.GetEntrustByType(_type);
        if (items.Length == 1)
        {
            _count = 1;
            _buyGgainBtn.GetComponentInChildren<Text>().text = Lang.Get("{0}再抽{1}次", _luckDraw.Price1, 1);
            _buyGgainBtn.onClick.SetListener(() =>
            {
                AudioManager.Instace.PlaySoundOfNormalBtn();

                OnClickBuyBtn(1);
                // The panel fades out after the new purchase is requested; the next ShowGetUI
                // fades it in again.
                DoShowEffect(false);
            });
            DoShowSkipBtn(false);
        }
        else
        {
            _count = 5;
            _buyGgainBtn.GetComponentInChildren<Text>().text = Lang.Get("{0}再抽{1}次", _luckDraw.Price5, 5);
            _buyGgainBtn.onClick.SetListener(() =>
            {
                AudioManager.Instace.PlaySoundOfNormalBtn();

                OnClickBuyBtn(5);
                DoShowEffect(false);
            });

            DoShowSkipBtn(true);
        }

        for (var i = 0; i < _itemGo.Length; i++)
        {
            var slot = _itemGo[i];
            if (i < items.Length)
            {
                slot.gameObject.SetActive(true);
                var itemi = new ItemForShow(items[i].id, items[i].count);
                UguiExtension.Find<Image>(slot, "ImageIcon", true).sprite = itemi.GetIcon();
                UguiExtension.Find<Image>(slot, "ImageQua", true).color = _ColorConfig.GetQuaColorHSV(itemi.GetQua());
                UguiExtension.Find<Text>(slot, "TextName", true).text = itemi.GetName();
                UguiExtension.Find<Text>(slot, "TextCount", true).text = "x" + GLobal.NumFormat(itemi.GetCount());
                if (items[i].id == rareItem.id && items[i].count == rareItem.count)
                {
                    UguiExtension.Find<GameObject>(slot, "Sign", true).SetActive(true);
                }
                else
                {
                    UguiExtension.Find<GameObject>(slot, "Sign", true).SetActive(false);
                }
            }
            else
            {
                slot.gameObject.SetActive(false);
            }
        }

        // When LuckDrawInfo reports HasEntrust for these rewards, the button row (the buy-again
        // button's parent) is hidden and only the close button shows; otherwise the row shows and
        // the close button is hidden.
        if (Singleton<LuckDrawInfo>.Instance.HasEntrust(rewards))
        {
            _buyGgainBtn.transform.parent.gameObject.SetActive(false);
            _cancelBtn.gameObject.SetActive(true);
        }
        else
        {
            _buyGgainBtn.transform.parent.gameObject.SetActive(true);
            _cancelBtn.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Kills a playing fade without completing it, so an interrupted fade-out never runs its
    /// deactivate callback. Opening activates the panel and starts from alpha 0; closing fades over
    /// 0.2 s and deactivates the panel at the end.
    /// </summary>
    private void DoShowEffect(bool isOpen)
    {
        if (_tween != null && _tween.IsPlaying())
        {
            _tween.Kill(false);
            _tween = null;
        }

        if (isOpen)
        {
            _getGo.gameObject.SetActive(true);
            _getGo.alpha = 0;
            _tween = DOTween.To(() => _getGo.alpha, x => _getGo.alpha = x, 1, .2f);
        }
        else
        {
            _tween = DOTween.To(() => _getGo.alpha, x => _getGo.alpha = x, 0, .2f)
                .OnComplete(() => { _getGo.gameObject.SetActive(false); });
        }
    }
}

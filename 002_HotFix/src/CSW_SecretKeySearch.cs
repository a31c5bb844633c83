/*
 * Drives the key tab of the 2109 activity. It shows how many keys the player holds and the
 * exchange cost and stock of the current key pool. It also offers buttons to claim free keys,
 * submit resources, track key bases, and open the rank and reward dialogs. Everything reads
 * ActInfo_2109.Instance and the Cfg.Activity2109 tables. UpdateMainUi rebuilds the main panel, and
 * UpdateBottomBtns shows the two bottom buttons and the reward dot. OnShow runs both and is also
 * the Update2109KeyNum handler, so any key change redraws the tab, while Get2109WeekRewards
 * refreshes only the bottom buttons.
 */
using UnityEngine;
using UnityEngine.UI;

public class CSW_SecretKeySearch : CrossServerWarView
{
    public override string MenuButtonName
    {
        get { return Lang.Get("恩尼格玛"); }
    }

    private GameObject _objFreePool;

    private Slider _sliderFreeExchangeKey;
    private JDText _textFreeExchangeKey;
    private Button _btnGetFreeKey;

    private GameObject _objNormalPool;
    private GameObject _objDiscountTag;

    private Slider _sliderLeftExchangeKey;
    private JDText _textLeftExchangeKey;
    /// <summary>
    /// Two cost labels, metal then crystal by path. UpdateMainUi fills them from the cost array by
    /// index, and only when that array has exactly two entries.
    /// </summary>
    private JDText[] _textExchangeCostRes;
    private Button _btnSubmitRes;

    private Button _btnTrackKeyBase;
    private JDText _textSubmitRes;
    private JDText _textSubmitTips;

    private JDText _textHaveKeyNum;
    private JDText _textHaveKey;
    private JDText _textExchangeKey;

    private Button _btnRank;
    private Button _btnReward;
    private GameObject _objRewardTips;

    protected override void OnCreate()
    {
        var layout = transform.Find("Layout");

        _sliderLeftExchangeKey = layout.Find<Slider>("Inf_01_02/Image/SliderExchange");
        _textLeftExchangeKey = layout.Find<JDText>("Inf_01_02/Image/SliderExchange/Text");
        _textExchangeCostRes = new[]
        {
            layout.Find<JDText>("Inf_01_02/Icon/TextMetal"),
            layout.Find<JDText>("Inf_01_02/Icon/TextCrystal")
        };
        _btnSubmitRes = layout.Find<Button>("Inf_01_02/ButtonSubmitRes");
        _btnTrackKeyBase = layout.Find<Button>("Inf_01_02/ButtonTrack");
        _textSubmitRes = layout.Find<JDText>("Inf_01_02/ButtonSubmitRes/Text");
        _textSubmitTips = layout.Find<JDText>("Inf_01_02/TextSubmitTips");

        _textHaveKeyNum = layout.Find<JDText>("Inf_03/Image/TextHaveKey");
        _textHaveKey = layout.Find<JDText>("Inf_03/Image/Image/TextKeyCount");
        _textExchangeKey = layout.Find<JDText>("Inf_03/Image/Image/TextSubmitCount");
        _btnReward = layout.Find<Button>("Inf_03/Image/ButtonKeyReward");
        _objRewardTips = _btnReward.transform.Find("ImageTip").gameObject;

        // The rank button sits under the parent's close button, outside this view's own object.
        // Deactivating the view in Hide therefore does not hide it, so OnCreate and OnHide turn it
        // and the reward button off by hand.
        _btnRank = transform.parent.Find<Button>("CloseBtn/ButtonKeyRank");

        _objFreePool = layout.Find<GameObject>("Inf_01_01");
        _sliderFreeExchangeKey = _objFreePool.transform.Find<Slider>("Image/SliderExchange");
        _textFreeExchangeKey = _objFreePool.transform.Find<JDText>("Image/SliderExchange/Text");
        _btnGetFreeKey = _objFreePool.transform.Find<Button>("Button");

        _objNormalPool = layout.Find<GameObject>("Inf_01_02");
        _objDiscountTag = layout.Find<GameObject>("Inf_01_02/Image/Image/ObjDiscount");

        InitButtons();
        InitEvents();

        _btnRank.gameObject.SetActive(false);
        _btnReward.gameObject.SetActive(false);
    }

    private void InitEvents()
    {
        // Added through EventRemover, so Destroy removes them.
        EventRemover.AddEvent(EventCenter.Instance.Update2109KeyNum, OnShow);
        EventRemover.AddEvent(EventCenter.Instance.Get2109WeekRewards, UpdateBottomBtns);
    }

    private void InitButtons()
    {
        _btnGetFreeKey.onClick.AddListener(() =>
            {
                ActInfo_2109.Instance.GetFreeKey(addKey => { MessageManager.Show(Lang.Get("获得密钥x{0}", addKey)); });
            }
        );

        _btnSubmitRes.onClick.AddListener(() =>
            {
                var poolId = ActInfo_2109.Instance.GetCurrentPoolType();
                // The cost depends on the pool type and on how many keys are left in it;
                // UpdateMainUi makes the same call for the displayed cost. Each cost entry is
                // checked in turn, and the handler returns at the first entry that is short, so no
                // buy request is sent. A null cost skips the check.
                var cost = Cfg.Activity2109.GetExchangeCost(poolId, ActInfo_2109.Instance.GetPoolLeftCount());

                if (cost != null)
                {
                    for (int i = 0; i < cost.Length; ++i)
                    {
                        var onceCost = cost[i];
                        if (!ItemHelper.IsCountEnoughWithFalseHandle(onceCost.id, onceCost.count))
                        {
                            return;
                        }
                    }
                }

                // Only the personal pool has its own buy call, and every other pool type goes to
                // BuyPublicPoolKey. This button sits in the normal-pool panel, which is hidden for
                // the free pool; free keys come from the separate free-key button.
                if (poolId == Activity2109.KeyPoolType.PersonalPool)
                {
                    ActInfo_2109.Instance.BuyPersonalPoolKey(addKey => { MessageManager.Show(Lang.Get("获得密钥x{0}", addKey)); });
                }
                else
                {
                    ActInfo_2109.Instance.BuyPublicPoolKey(addKey => { MessageManager.Show(Lang.Get("获得密钥x{0}", addKey)); });
                }
            }
        );

        _btnRank.onClick.AddListener(() =>
        {
            // The rank list is requested first, and the dialog opens with that list only inside
            // the callback.
            ActInfo_2109.Instance.GetSubmitRank(list => { DialogManager.Show<_D_SW_StateKeyRank>().OnShow(list); });
        });

        _btnReward.onClick.AddListener(() => { DialogManager.Show<_D_SW_KeySubmitReward>().OnShow(); });

        _btnTrackKeyBase.onClick.AddListener(() => { DialogManager.Show<_D_Top_SecretKeyBaseSearch>().OnShow(); });
    }


    public override bool CheckMenuShow()
    {
        // The tab is listed only while the activity instance exists. UpdateMainUi and the reward
        // dot check the same instance.
        return ActInfo_2109.Instance != null;
    }

    protected override void OnShow()
    {
        UpdateMainUi();
        UpdateBottomBtns();
    }

    protected override void OnHide()
    {
        _btnRank.gameObject.SetActive(false);
        _btnReward.gameObject.SetActive(false);
    }


    private void UpdateMainUi()
    {
        if(ActInfo_2109.Instance == null)
            return;
        
        var info = ActInfo_2109.Instance.Info;

        // The last placeholder repeats total_key_num, so the Sunday conversion line shows the full
        // number of keys held.
        _textHaveKeyNum.text = Lang.Get(
            "<Color=#ffcc00ff>持有太空密钥：{0}</Color>\n主基地密钥：{1}\n死星密钥：{2}\n<Color=#00FFCC>周日提交后可额外转化为{3}固化密钥</Color>",
            info.total_key_num, info.main_key_num, info.moon_key_num, info.total_key_num);

        _textHaveKey.text = string.Format("x{0}", GLobal.NumFormat(info.total_key_num));
        _textExchangeKey.text = string.Format("x{0}", GLobal.NumFormat(info.fixed_key_num));

        var cost = Cfg.Activity2109.GetExchangeCost(ActInfo_2109.Instance.GetCurrentPoolType(),
            ActInfo_2109.Instance.GetPoolLeftCount());
        if (cost.Length == 2)
        {
            _textExchangeCostRes[0].text = string.Format("x{0}", GLobal.NumFormat(cost[0].count));
            _textExchangeCostRes[1].text = string.Format("x{0}", GLobal.NumFormat(cost[1].count));
        }

        // leftCount only gates the submit button. The free pool uses a fixed 50, so it is always
        // positive. The personal pool uses personal_pool_num, and any other type uses
        // state_key_num.
        var poolType = ActInfo_2109.Instance.GetCurrentPoolType();
        int leftCount;
        switch (poolType)
        {
            case Activity2109.KeyPoolType.FreePool:
                leftCount = 50;
                break;
            case Activity2109.KeyPoolType.PersonalPool:
                leftCount = info.personal_pool_num;
                break;
            default:
                leftCount = info.state_key_num;
                break;
        }

        // At zero or below, the button stops taking clicks and its label keeps its RGB but drops
        // to half alpha. For example, a personal_pool_num of 0 disables it.
        _btnSubmitRes.interactable = leftCount > 0;
        _textSubmitRes.color = new Color(_textSubmitRes.color.r, _textSubmitRes.color.g, _textSubmitRes.color.b,
            leftCount > 0 ? 1 : 0.5f);

        var tacticId = Singleton<StateTacticInfo>.Instance.GetStudiedTacticByType(Singleton<StateTacticInfo>.Instance.SearchKeyType);
        // A tactic id of 0 gets the base text. Any other id looks up its study config and adds
        // desc_value as the chance of getting double keys.
        if (tacticId == 0)
        {
            _textSubmitTips.text = Lang.Get("每提交一份资源即可兑换5点密钥");
        }
        else
        {
            var cfg = Cfg.StateTactic.GetStudyData(tacticId);
            _textSubmitTips.text = Lang.Get("每提交一份资源即可兑换5点密钥, 且有{0}的概率获得双倍密钥", cfg.desc_value);
        }

        // Only one of the two pool panels is active at a time. The free pool shows a full slider
        // and the configured pool maximum. The personal pool shows the discount tag and a
        // personal_pool_num / max ratio. Any other type hides the tag and uses the state key
        // counts.
        switch (poolType)
        {
            case Activity2109.KeyPoolType.FreePool:
                _objFreePool.SetActive(true);
                _objNormalPool.SetActive(false);

                _sliderFreeExchangeKey.normalizedValue = 1;
                _textFreeExchangeKey.text = Cfg.Activity2109.GetPoolMaxCount(poolType).ToString();
                break;
            case Activity2109.KeyPoolType.PersonalPool:
                _objFreePool.SetActive(false);
                _objNormalPool.SetActive(true);
                _objDiscountTag.SetActive(true);

                // The float cast on the divisor makes the division fractional. For example, 30
                // left of a 120 maximum gives a slider value of 0.25 and the label "30/120".
                _sliderLeftExchangeKey.normalizedValue = info.personal_pool_num /
                                                         (float) Cfg.Activity2109.GetPoolMaxCount(poolType);

                _textLeftExchangeKey.text = string.Format("{0}/{1}", GLobal.NumFormat(info.personal_pool_num),
                    GLobal.NumFormat(Cfg.Activity2109.GetPoolMaxCount(poolType)));
                break;
            default:
                _objFreePool.SetActive(false);
                _objNormalPool.SetActive(true);
                _objDiscountTag.SetActive(false);

                _sliderLeftExchangeKey.normalizedValue = info.state_key_num / (float) info.state_key_num_max;

                _textLeftExchangeKey.text = string.Format("{0}/{1}", GLobal.NumFormat(info.state_key_num),
                    GLobal.NumFormat(info.state_key_num_max));
                break;
        }
    }

    private void UpdateBottomBtns()
    {
        // Both buttons show while this tab does (OnHide hides them again); the reward button's red
        // dot follows CheckUnGetReward.
        _btnRank.gameObject.SetActive(true);
        _btnReward.gameObject.SetActive(true);

        _objRewardTips.SetActive(ActInfo_2109.Instance != null && ActInfo_2109.Instance.CheckUnGetReward());
    }
}

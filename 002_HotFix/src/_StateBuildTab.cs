/*
 * Shows the state prosperity tab: level and experience, the rights and challenge of a browsable
 * level, and the cost and reward of the next build. _gloryInfo is taken from LeagueInfo.GloryInfo
 * on OnShow and again on each RefreshGloryInfo event. _showRightsLv is the level being browsed; it
 * starts at the current p_lv, and the arrows move it within 0 to MaxGloryLv. The event listeners
 * are added once in OnCreate and act only while the _D_StateGlory dialog is shown.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class _StateBuildTab : TabViewBase
{
    private JDText _textGloryLv;
    private JDText _textGloryExp;
    private Slider _sliderGloryExp;
    private JDText _textStateRightLv;
    private ScrollRect _scrollView;
    private JDText _textStateRightDesc;
    private Button _btnCheckLowRight;
    private Button _btnCheckHighRight;
    private JDText _textChallengeContent;
    private GameObject _objChallengeFinishTag;
    /// <summary>
    /// Fixed slots: two for cost and three for reward; config items beyond the slot count are not
    /// shown.
    /// </summary>
    private List<_GloryShowItem> _listBuildCost;
    private List<_GloryShowItem> _listBuildGet;
    private JDText _textCanUseMedalCount;
    private Button _btnBuild;

    /// <summary>
    /// The level being browsed, which is separate from the actual prosperity level in
    /// _gloryInfo.p_lv.
    /// </summary>
    private int _showRightsLv;
    private P_StateGlory _gloryInfo;

    public override void OnCreate()
    {
        _textGloryLv = transform.Find<JDText>("Banner/Slider/TextLv", true);
        _textGloryExp = transform.Find<JDText>("Banner/Slider/TextExp", true);
        _sliderGloryExp = transform.Find<Slider>("Banner/Slider", true);

        _textStateRightLv = transform.Find<JDText>("Text/TextRightLv", true);
        _scrollView = transform.Find<ScrollRect>("Text/Image/Scroll View", true);
        _textStateRightDesc = transform.Find<JDText>("Text/Image/Scroll View/Viewport/TextRightDesc", true);
        _btnCheckLowRight = transform.Find<Button>("Text/ButtonLeft", true);
        _btnCheckHighRight = transform.Find<Button>("Text/ButtonRight", true);

        _textChallengeContent = transform.Find<JDText>("Text/Image/TextChallenge", true);
        _objChallengeFinishTag = transform.Find<GameObject>("Text/Image/FinishTag", true);

        _textCanUseMedalCount = transform.Find<JDText>("TextMedalCount", true);
        _btnBuild = transform.Find<Button>("ButtonBuild", true);

        _listBuildCost = new List<_GloryShowItem>
        {
            transform.Find<GameObject>("Icon/01/Item1", true).AddBehaviour<_GloryShowItem>(),
            transform.Find<GameObject>("Icon/01/Item2", true).AddBehaviour<_GloryShowItem>()
        };

        _listBuildGet = new List<_GloryShowItem>
        {
            transform.Find<GameObject>("Icon/02/Item1", true).AddBehaviour<_GloryShowItem>(),
            transform.Find<GameObject>("Icon/02/Item2", true).AddBehaviour<_GloryShowItem>(),
            transform.Find<GameObject>("Icon/02/Item3", true).AddBehaviour<_GloryShowItem>()
        };

        InitButtons();
        InitEvents();
    }

    /// <summary>
    /// The arrows redraw only rights and mission, because experience and build do not depend on the
    /// browsed level.
    /// </summary>
    private void InitButtons()
    {
        _btnCheckLowRight.onClick.AddListener(() =>
        {
            if (_showRightsLv > 0)
            {
                _showRightsLv--;
                UpdateGloryRights();
                UpdateGloryMission();
            }
        });

        _btnCheckHighRight.onClick.AddListener(() =>
        {
            // The browsed level can reach MaxGloryLv inclusive.
            if (_showRightsLv < Cfg.State.MaxGloryLv)
            {
                _showRightsLv++;
                UpdateGloryRights();
                UpdateGloryMission();
            }
        });

        _btnBuild.onClick.AddListener(() =>
        {
            if (_gloryInfo == null)
            {
                return;
            }
            // Holding any of item 50017 sends the build through UseMedalStateBuild and skips the
            // cost check.
            if (Singleton<BagInfo>.Instance.GetItemCount(50017) > 0)
            {
                Singleton<LeagueInfo>.Instance.UseMedalStateBuild(null);
                return;
            }
            // Checks the cost of the next build; e.g. after 2 builds, the cost of build 3 is
            // checked.
            int nextTimeIndex = _gloryInfo.build_count + 1;
            P_Item[] costItemList = GlobalUtils.ParseItem(Cfg.State.GetGloryBuildCostItem(nextTimeIndex));

            for (int i = 0; i < costItemList.Length; i++)
            {
                // Stops at the first cost item whose count is not enough, so GloryBuild is sent
                // only when every item is covered.
                if (!ItemHelper.IsCountEnoughWithFalseHandle(costItemList[i].id, costItemList[i].count))
                {
                    return;
                }
            }

            Singleton<LeagueInfo>.Instance.GloryBuild();
        });
    }

    private void InitEvents()
    {
        // Reloads the info and redraws all four sections, because a new GloryInfo can change any
        // of them.
        EventCenter.Instance.RefreshGloryInfo.AddListener(() =>
        {
            if (!DialogManager.IsDialogShown<_D_StateGlory>())
            {
                return;
            }
            _gloryInfo = Singleton<LeagueInfo>.Instance.GloryInfo;
            UpdateGloryExp();
            UpdateGloryRights();
            UpdateGloryMission();
            UpdateGloryBuild();
        });

        // A bag change can affect only the build section, through cost counts and item 50017.
        EventCenter.Instance.UpdatePlayerItem.AddListener(() =>
        {
            if (!DialogManager.IsDialogShown<_D_StateGlory>())
            {
                return;
            }
            UpdateGloryBuild();
        });
    }

    public override void OnShow()
    {
        _gloryInfo = Singleton<LeagueInfo>.Instance.GloryInfo;
        // Browsing starts at the current prosperity level.
        _showRightsLv = _gloryInfo.p_lv;

        UpdateGloryExp();
        UpdateGloryRights();
        UpdateGloryMission();
        UpdateGloryBuild();
    }

    /// <summary>
    /// 更新国家繁荣度
    /// </summary>
    private void UpdateGloryExp()
    {
        _textGloryLv.text = Lang.Get("繁荣度等级:Lv.{0}", _gloryInfo.p_lv);
        _textGloryExp.text = Cfg.State.GetGloryExpPercentText(_gloryInfo.p_lv, _gloryInfo.p_value);
        _sliderGloryExp.normalizedValue = Cfg.State.GetGloryExpPercent(_gloryInfo.p_lv, _gloryInfo.p_value);
    }

    /// <summary>
    /// 更新国家特权
    /// </summary>
    private void UpdateGloryRights()
    {
        // The arrows are disabled at 0 and at MaxGloryLv, matching the bounds checked in the click
        // handlers.
        _btnCheckLowRight.interactable = _showRightsLv > 0;
        _btnCheckHighRight.interactable = _showRightsLv < Cfg.State.MaxGloryLv;

        _textStateRightLv.text = Lang.Get("Lv.{0} 国家特权", _showRightsLv);
        _textStateRightDesc.text = Cfg.State.GetGloryRightText(_showRightsLv);
        // Level 0 centres its text, while higher levels anchor it at the top; the scroll then
        // resets to the top.
        _textStateRightDesc.alignment = _showRightsLv == 0 ? TextAnchor.MiddleCenter : TextAnchor.UpperLeft;
        _textStateRightDesc.rectTransform.pivot = _showRightsLv == 0 ? new Vector2(0.5f, 0.5f) : new Vector2(0.5f, 1f);
        _scrollView.verticalNormalizedPosition = 1;
    }

    /// <summary>
    /// 更新国家挑战
    /// </summary>
    private void UpdateGloryMission()
    {
        var conf = Cfg.State.GetGloryMissionData(_showRightsLv);
        // Progress against need_count is shown only for levels above 0.
        if (_showRightsLv > 0)
        {
            _textChallengeContent.text = Lang.Get("Lv.{0} 国家挑战\n{1}(<Color=#00ff00>{2}</Color>/{3})"
                , _showRightsLv, Cfg.State.GetGloryMissionText(_showRightsLv), _gloryInfo.GetGloryMissionProcess(_showRightsLv), conf.need_count);
        }
        else
        {
            _textChallengeContent.text = Lang.Get("Lv.{0} 国家挑战\n{1}"
                , _showRightsLv, Cfg.State.GetGloryMissionText(_showRightsLv));
        }

        _objChallengeFinishTag.SetActive(_gloryInfo.IsGloryMissionFinishedByLv(_showRightsLv));
    }

    /// <summary>
    /// 更新国家建设
    /// </summary>
    private void UpdateGloryBuild()
    {
        // Below the daily maximum, this shows the next build's cost and reward and enables the
        // button; at the maximum, it shows the last build's entries and disables the button.
        int nextTimeIndex = _gloryInfo.build_count + 1;
        int maxBuildCount = Cfg.State.MaxGloryBuildCount;
        string canUseColor;
        if (_gloryInfo.build_count < maxBuildCount)
        {
            P_Item[] costItemList = GlobalUtils.ParseItem(Cfg.State.GetGloryBuildCostItem(nextTimeIndex));
            var rewardItemList = Cfg.State.GetGloryBuildRewardItem(nextTimeIndex);

            // Holding item 50017 replaces the cost with one of that item and the reward with the
            // entry at index 0.
            if (Singleton<BagInfo>.Instance.GetItemCount(50017) > 0)
            { //取第0次的奖励
                costItemList = new[] { new P_Item(50017, 1) };
                rewardItemList = Cfg.State.GetGloryBuildRewardItem(0);
            }

            // Fills the slots in order and empties any slot that has no matching item.
            for (int i = 0; i < _listBuildCost.Count; i++)
            {
                if (costItemList.Length > i)
                {
                    _listBuildCost[i].Refresh(costItemList[i], false, 0);
                }
                else
                {
                    _listBuildCost[i].SetEmpty();
                }
            }
            for (int i = 0; i < _listBuildGet.Count; i++)
            {
                if (rewardItemList.Count > i)
                {
                    _listBuildGet[i].Refresh(rewardItemList[i], true, 0);
                }
                else
                {
                    _listBuildGet[i].SetEmpty();
                }
            }
            _btnBuild.interactable = true;
        }
        else
        {
            P_Item[] costItemList = GlobalUtils.ParseItem(Cfg.State.GetGloryBuildCostItem(maxBuildCount));
            var rewardItemList = Cfg.State.GetGloryBuildRewardItem(maxBuildCount);

            if (Singleton<BagInfo>.Instance.GetItemCount(50017) > 0)
            { //取第0次的奖励
                costItemList = new[] { new P_Item(50017, 1) };
                rewardItemList = Cfg.State.GetGloryBuildRewardItem(0);
            }

            for (int i = 0; i < _listBuildCost.Count; i++)
            {
                if (costItemList.Length > i)
                {
                    _listBuildCost[i].Refresh(costItemList[i], false, 0);
                }
                else
                {
                    _listBuildCost[i].SetEmpty();
                }
            }
            for (int i = 0; i < _listBuildGet.Count; i++)
            {
                if (rewardItemList.Count > i)
                {
                    _listBuildGet[i].Refresh(rewardItemList[i], true, 0);
                }
                else
                {
                    _listBuildGet[i].SetEmpty();
                }
            }

            _btnBuild.interactable = false;
        }

        // Shows the remaining builds; e.g. a maximum of 5 with 2 used gives 3/5 in green, and 5
        // used gives 0/5 in red through the {2} colour.
        canUseColor = _gloryInfo.build_count < maxBuildCount ? "#00ff33" : "#ff3300";
        _textCanUseMedalCount.text = Lang.Get("今日可捐赠次数（<color={2}>{0}</color>/{1}）"
            , (maxBuildCount - _gloryInfo.build_count), maxBuildCount, canUseColor);
    }
}

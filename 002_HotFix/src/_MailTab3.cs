/*
 * Shows the detail of a battle-style mail inside a mail tab. It fills in the title and
 * description, the battle rating, the fight info block and a list of prize items and captured
 * captains, and it turns the claim, replay, share, delete and jump buttons on or off. A view
 * starts in one of two ways. OnShow takes a mail summary, hides the view and asks for the detail,
 * and the broadcast event that answers it calls RefreshUI. OnShowByDetail takes a detail that is
 * already loaded and has no summary. RefreshUI stores the detail in _mailInfo, which the button
 * handlers read later. A chain of switches on the mail type number decides the win or loss
 * styling, the defender flag used for replay, and which extra text areas appear.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class _MailTab3 : MailTab
{
    private Text _title;
    private JDText _content;

    private Image _iconBattleRank;
    private JDText _textBattleScore;

    private JDText _resDesc;
    private GameObject _itemView;

    private JDText _textReward;
    private JDText _textDesc;
    private Button _btnJumpToRewardPirate;
    private Button _btnShare;
    private Button _btnGetReward;
    private Button _btnReplay;
    private Button _btnDelOneEmail;
    private RectTransform _bg1; //奖励物品
    private RectTransform _bg2; //战斗信息
    /// <summary>
    /// Shown or hidden with the rest of the view; RefreshVsInfo fills it from _mailInfo on every
    /// refresh.
    /// </summary>
    private _MailFightInfo _mailFightInfo;

    /// <summary>
    /// Detail last passed to RefreshUI; the claim, replay and jump handlers all read it.
    /// </summary>
    private P_MailDetail _mailInfo;
    /// <summary>
    /// Mail summary from OnShow, set to null by OnShowByDetail; while it is null, the delete, share
    /// and claim buttons stay hidden and detail broadcasts are ignored.
    /// </summary>
    private P_Mail _pMail;

    private ListView _listView2;

    /// <summary>
    /// Passed to the battle replay. Only the type switches in RefreshUI set it, so a type that
    /// matches none of them keeps the value from the previous mail.
    /// </summary>
    private bool _isDefSide;
    private P_Item[] _rewardItems;

    private JDText _textSubTitle1;
    private JDText _textSubTitle2;

    /// <summary>
    /// Description split on "$$" by SetResultView. The reward-pirate branch shows element 0 in the
    /// content and element 1 in the tip.
    /// </summary>
    private string[] _mailInDescs;
    /// <summary>
    /// Set only by OnShowByDetail; OnShow does not reset it, so it keeps its last value. When true,
    /// both subtitles are hidden.
    /// </summary>
    private bool _isPirateBattle;

    /// <summary>
    /// Mail id used when jumping to reward pirate info; it is 0 by default when a detail is shown
    /// directly.
    /// </summary>
    private int _mid;

    /// <summary>
    /// Item with id 804 found in the battle_get of a type 802 mail. Its extra2 is the world target
    /// for the jump button, and null means no such item was found.
    /// </summary>
    private P_Item _pirate2108;

    /// <summary>
    /// Looks up every child widget by its hierarchy path and wires the button clicks once; later
    /// refreshes only change content and visibility.
    /// </summary>
    public _MailTab3(Transform trans) : base(trans)
    {
        _mailFightInfo = new _MailFightInfo(transform.Find<Transform>("FightInf"));

        _title = transform.Find<Text>("View/Text_title");
        _content = transform.Find<JDText>("View/Text_content");
        _textSubTitle1 = transform.Find<JDText>("Title");

        _textSubTitle2 = transform.Find<JDText>("FightInf/Title");

        _textDesc = transform.Find<JDText>("View/Image/Text_desc");
        _btnJumpToRewardPirate = transform.FindButton("View/Image");


        _itemView = transform.Find<Transform>("View/ScrollView").gameObject;

        _resDesc = transform.Find<JDText>("View/Text_resdesc");
        _textReward = transform.Find<JDText>("View/Text_Rewards");
  

        _btnShare = transform.Find<Button>("FightInf/Btns/Btn_share");
        _btnGetReward = transform.Find<Button>("FightInf/Btns/Btn_get");
        _btnReplay = transform.Find<Button>("FightInf/Btns/Btn_replay");
        _btnDelOneEmail = transform.Find<Button>("FightInf/Btns/Btn_dele");
        _iconBattleRank = transform.Find<Image>("BattleRank/IconRank");
        _textBattleScore = transform.Find<JDText>("BattleRank/TextScore");
        _listView2 = ListView.Create<_MailPrizeItem2>(_itemView.transform);
        _bg1 = transform.Find<RectTransform>("Image1");
        _bg2 = transform.Find<RectTransform>("Image2");
        InitListerner();
        // Hyperlinks in the main content use the coordinate callback; _resDesc gets the same
        // callback on each refresh.
        _content.AddHyperlinkCallback(_HyperLinkCallback.CoordCallback);
    }

    protected override void InitEventListener()
    {
        // Handlers added here must be removed in ClearEventListener with the same method
        // references, otherwise they would keep firing for a hidden tab.
        base.InitEventListener();

        EventCenter.Instance.GetMailDetail.AddListener(OnGetMailDetailEvent);
        EventCenter.Instance.MailPrizeGain.AddListener(OnMailPrizeGainEvent);
    }

    protected override void ClearEventListener()
    {
        base.ClearEventListener();

        EventCenter.Instance.GetMailDetail.RemoveListener(OnGetMailDetailEvent);
        EventCenter.Instance.MailPrizeGain.RemoveListener(OnMailPrizeGainEvent);
    }

    void OnGetMailDetailEvent(int mid, P_MailDetail mailDetail)
    {
        // Ignores details for other mails. When the view came from OnShowByDetail, _pMail is null,
        // so broadcast details never overwrite it.
        if(_pMail != null && _pMail.mid == mid)
        {
            RefreshUI(mailDetail);
        } 
    }

    void OnMailPrizeGainEvent(int mid)
    {
        // Re-evaluates the buttons after any prize claim, whatever its mid, because CanGetPrize on
        // the current summary may have changed.
        SetButtonState();
    }

    public void InitListerner()
    {
        _btnGetReward.onClick.AddListener(() =>
        {
            // Compares the cost with the current search energy. For example, a cost of 20 against
            // 50 energy shows a confirm that reports 30 remaining, while a cost of 60 takes the
            // purchase branch instead.
            if (_mailInfo.se_cost <= Uinfo.Instance.Player.Info.u_search_energy)
            {
                _AlertYesNo alert = Alert.YesNo(Lang.Get("领取本次奖励需消耗{0}；\n领取后剩余{1}",
                    Lang.Get("{0}{1}", Cfg.Item.GetItemName(40), _mailInfo.se_cost),
                    Uinfo.Instance.Player.Info.u_search_energy - _mailInfo.se_cost));
                
                alert.SetYesCallback(() =>
                {
                    alert.Close();
                    // Parses the rewards before the claim so that CheckBlueDrawAlert can inspect
                    // them; GetReward runs as its continuation.
                    _rewardItems = GlobalUtils.ParseItem(_pMail.battle_get);
                    Uinfo.Instance.Bag.CheckBlueDrawAlert(_rewardItems, GetReward);
                });
            }
            else
            {
                _AlertYesNo alert = Alert.YesNo(Lang.Get("领取本次奖励需消耗{0}；\n当前储量不足，是否进行补充",
                    Lang.Get("{0}{1}", Cfg.Item.GetItemName(40), _mailInfo.se_cost)));

                alert.SetYesCallback(() =>
                {
                    alert.Close();
                    // Opens the buy dialog for the missing energy rather than claiming.
                    DialogManager.Show<_D_WorldScene_BuyItems>().OnShow_BuyLegendPirateEnergy(_mailInfo, _mailInfo.se_cost);
                });
            }
        });

        _btnReplay.onClick.AddListener(() =>
        {
            // A report id of 0 or below means there is no recorded battle, so the replay is
            // refused.
            if (_mailInfo.report_id <= 0)
            {
                Alert.Ok(Lang.Get("未发生战斗"));
                return;
            }

            // All dialogs are hidden while the battle plays, and the completion callback makes
            // them visible again.
            DialogManager.SetAllDialogsVisible(false);
            _Battle.Instance.Show(_mailInfo, () => { DialogManager.SetAllDialogsVisible(true); }, _isDefSide);
        });

        _btnShare.onClick.AddListener(() =>
        {
            IShareToChat.CreatShareInfo(ShareType.BattleMail).ShareOnClick(_pMail.mid);
        });

        _btnDelOneEmail.onClick.AddListener(() =>
        {
            EventCenter.Instance.DeleteCurrentMail.Broadcast();
        });

        _btnJumpToRewardPirate.onClick.AddListener(() =>
        {
            // Only the mail owner can jump.
            if (_mailInfo.owner != User.Uid)
            {
                return;
            }

            // When a 2108-style reward item was found, the jump enters the world at its extra2;
            // otherwise it falls back to reward pirate info for _mid.
            if (_pirate2108 != null)
            {
                WorldConfig.WorldController.EnterWorld(false, _pirate2108.extra2);
            }
            else
            {
                Singleton<RewardPirateInfo>.Instance.RefreshAndJumpTo(_mid);
            }
        });
    }

    /// <summary>
    /// Builds the prize list from the owner's entries only. It takes the first rob_info entry whose
    /// uid parses to the owner's id and whose item string is not empty (gains), then the first
    /// matching lost_info entry (losses). Each uid must be an integer string, or int.Parse throws.
    /// </summary>
    void RefreshPrizeItems()
    {
        _listView2.Clear();

        var items = new List<P_Item>(5);
        var captains = new List<P_RobCapt>();

        var robInfoList = _mailInfo.rob_info;
        for (var i = 0; i < robInfoList.Count; i++)
        {
            var robInfo = robInfoList[i];
            if (int.Parse(robInfo.uid) == _mailInfo.owner && !string.IsNullOrEmpty(robInfo.item))
            {
                var itm = GlobalUtils.ParseItem(robInfo.item);
                items.AddRange(itm);
                
                if (robInfo.capture_captains != null)
                {
                    var arr = robInfo.capture_captains;
                    for (var j = 0; j < arr.Length; j++)
                    {
                        // Flags are written onto the captain objects held by the detail itself:
                        // true for captains taken, false for captains lost.
                        arr[j].get = true;
                        captains.Add(arr[j]);
                    }
                }

                break;
            }
        }

        List<P_RobInfo> lostList = _mailInfo.lost_info;
        for (var i = 0; i < lostList.Count; i++)
        {
            var lostInfo = lostList[i];
            if (int.Parse(lostInfo.uid) == _mailInfo.owner && !string.IsNullOrEmpty(lostInfo.item))
            {
                var itm = GlobalUtils.ParseItem(lostInfo.item);
                for (var j = 0; j < itm.Length; j++)
                {
                    // Lost amounts are negated so that a single list can show gains and losses,
                    // for example a loss of 500 becomes -500.
                    itm[j].count = -itm[j].count;
                }
                items.AddRange(itm);
               
                if (lostInfo.capture_captains != null)
                {
                    var arr = lostInfo.capture_captains;
                    for (var j = 0; j < arr.Length; j++)
                    {
                        arr[j].get = false;
                        captains.Add(arr[j]);
                    }
                }
                
                break;
            }
        }

        // Iterates backwards so that RemoveAt does not shift entries that have not been checked
        // yet; zero counts are dropped.
        for (int i = items.Count - 1; i >= 0; i--)
        {
            if (items[i].count == 0)
            {
                items.RemoveAt(i);
            }
        }

        // Ordering puts priority 1 before 2 (ids 801 and 803 go last), then higher quality first,
        // then ascending id. For example, items 300 and 801 sort as 300 then 801 whatever their
        // quality.
        items.Sort((a, b) =>
        {
            int p1 = Priority(a);
            int p2 = Priority(b);

            if (p1 != p2) return p1 - p2;

            int qa = Cfg.Item.GetItemQua(a.id);
            int qb = Cfg.Item.GetItemQua(b.id);

            if (qa != qb) return qb - qa;

            return a.id - b.id;
        });

        // Types 781 and 782 list the items as text lines and return early. Cube items and captains
        // are then never added, and the list view stays hidden as HideView left it.
        if (_mailInfo.mtype == 781 || _mailInfo.mtype == 782)
        {
            _textReward.gameObject.SetActive(true);
            StringBuilder sb = new StringBuilder();
            for (var i = 0; i < items.Count; i++)
            {
                var item = items[i];
                sb.Append(Lang.Get("获得{0}*{1}", Cfg.Item.GetItemName(item.Id),
                    GLobal.NumFormat(item.count)));
                if (i < items.Count - 1)
                {
                    sb.Append("\n");
                }
            }
            _textReward.text = sb.ToString();
            return;
        }
        else if (_mailInfo.mtype == 795)
        {
            // Type 795 shows a fixed hint but still falls through to build the item list.
            _textReward.gameObject.SetActive(true);
            _textReward.text = Lang.Get("倒计时结束时若仍旧占领此星云，可获得对应奖励");
        }

        // The cube entry with id 50003 is appended after the zero filter and the sort, so it
        // always appears last.
        if (_mailInfo.cube_num != 0)
        {
            items.Add(new P_Item()
            {
                id = 50003,
                count = _mailInfo.cube_num
            });
        }

        _itemView.SetActive(items.Count > 0);

        // Captains are added before items. Items also receive cube_state for their display.
        for (var i = 0; i < captains.Count; i++)
        {
            _listView2.AddItem<_MailPrizeItem2>().Refresh(captains[i]);
        }

        for (var i = 0; i < items.Count; i++)
        {
            _listView2.AddItem<_MailPrizeItem2>().Refresh(items[i], _mailInfo.cube_state);
        }
    }

    void SetCoordClick()
    {
        _resDesc.SetHyperlinkCallback(_HyperLinkCallback.CoordCallback);
    }

    /// <summary>
    /// Shows the title and content for a win or loss result. The description is split on "$$"
    /// before the gain_lost line is appended, so _mailInDescs never contains that line.
    /// </summary>
    void SetResultView(bool isWin, P_MailDetail data)
    {
        _title.gameObject.SetActive(true);
        _content.gameObject.SetActive(true);

        _textSubTitle1.gameObject.SetActive(!_isPirateBattle);
        _textSubTitle2.gameObject.SetActive(!_isPirateBattle);

        string cont = Cfg.Mail.GetMailInDesc(data.mtype, data.mail_params);

        _mailInDescs = cont.Split(new[] {"$$"}, StringSplitOptions.None);

        if (data.gain_lost > 0)
        {
            cont = string.Format(Lang.Get("{0}\n基地被攻破，征收次数减少{1}"), cont, data.gain_lost);
        }
        
        _title.text = Cfg.Mail.GetMailInTitle(data.mtype, data.mail_params);
        _content.text = cont;

        // Height is set to the text's preferred height, and the parent layout is rebuilt at once
        // so that sibling elements are placed below the new height in this same frame.
        _content.rectTransform.sizeDelta = new Vector2(_content.rectTransform.sizeDelta.x,
            _content.preferredHeight);
        LayoutRebuilder.ForceRebuildLayoutImmediate(_content.transform.parent.GetComponent<RectTransform>());
        
        if (isWin)
        {
            _title.color = new Color(0f, 1f, 0.2f); 
        }
        else
        {
            _title.color = new Color(1f, 0.2f, 0.2f); 
        }

        if (string.IsNullOrEmpty(data.battle_rating))
        {
            _iconBattleRank.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            _iconBattleRank.transform.parent.gameObject.SetActive(true);
            
            // battle_rating has the form "rank|score" and needs at least two integer fields. For
            // example, "3|1250" gives the rank 3 icon and the score 1250, and an empty rating
            // hides the whole rank block.
            var arr = data.battle_rating.Split('|').Select(int.Parse).ToArray();
            var rank = arr[0];
            var score = arr[1];
            _iconBattleRank.sprite = Cfg.Mail.GetBattleRankIcon(rank, true);
            _textBattleScore.text = score.ToString();
        }
    }
    
    /// <summary>
    /// With a summary, delete is always shown. A claimable mail tied to a reward pirate shows only
    /// share, any other claimable mail shows only claim, and a mail that cannot be claimed shows
    /// share. Replay visibility is not touched here.
    /// </summary>
    void SetButtonState()
    {
        if (_pMail == null)
        {
            _btnDelOneEmail.gameObject.SetActive(false);
            _btnShare.gameObject.SetActive(false);
            _btnGetReward.gameObject.SetActive(false);
            return;
        }

        _btnDelOneEmail.gameObject.SetActive(true);
        var canGetPrize = _pMail.CanGetPrize();
        if (canGetPrize)
        {
            _btnGetReward.gameObject.SetActive(!_pMail.IsRelevantToRewardPirate());
            _btnShare.gameObject.SetActive(_pMail.IsRelevantToRewardPirate());
        }
        else
        {
            _btnGetReward.gameObject.SetActive(false);
            _btnShare.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Resets to a hidden state, then requests the detail; the rest of the display happens when
    /// OnGetMailDetailEvent receives it.
    /// </summary>
    public override void OnShow(P_Mail info)
    {
        _pMail = info;
        _mid = info.mid;
        HideView();
        SetButtonState();

        Uinfo.Instance.Mail.GetMailDetailWithBroadcast(info.mid);
    }

    /// <summary>
    /// No summary exists in this mode, so the action buttons are hidden and the given detail is
    /// rendered immediately.
    /// </summary>
    public void OnShowByDetail(P_MailDetail data, bool isPirateBattle = false, int mid = 0)
    {
        _pMail = null;
        _mid = mid;
        _isPirateBattle = isPirateBattle;
        HideView();
        SetButtonState();
        RefreshUI(data);
    }

    void HideView()
    {
        _title.gameObject.SetActive(false);
        _content.gameObject.SetActive(false);

        _itemView.SetActive(false);
        _mailFightInfo.SetVisible(false);

        _resDesc.gameObject.SetActive(false);

        _textReward.gameObject.SetActive(false);
        _textDesc.transform.parent.gameObject.SetActive(false);

        // Also restores the compact layout, undoing any tip layout left by the previous mail.
        AdjustUISize(false);
    }


    /// <summary>
    /// Prize items, fight info and coordinate links refresh first, then the type switches run in
    /// order. The switches are not mutually exclusive; for example, 802 matches both the first and
    /// the reward-pirate switch. A type that matches none of them leaves the title and content
    /// hidden.
    /// </summary>
    void RefreshUI(P_MailDetail data)
    {
        _mailInfo = data;
        SetCoordClick();
        RefreshPrizeItems();
        RefresVsInfo();
        switch (data.mtype)
        {
            case 200:
            case 240:
            case 350:
            case 410:
            case 430:
            case 450:
            case 490:
            case 540:
            case 542:
            case 544:
            case 761:
            case 760:
            case 762:
            case 763:
            case 766:
            case 652: //海盗王二次来袭成功击杀boss
            case 778:
            case 781:
            case 791:
            case 795:
            case 501: //邮件：报名成功
            case 802:
            case 806: //邮件:传奇海盗王挑战-精英挑战
            case 810: //邮件:传奇海盗王挑战-精英挑战
            case 814:
                SetResultView(true, data);
                _isDefSide = false;
                break;
        }

        // Disabled by default; only the reward-pirate branch can enable it, and then only for
        // types 651, 654 and 802, so type 640 shows the tip without a working jump.
        _btnJumpToRewardPirate.interactable = false;

        switch (data.mtype)
        {
            //击杀奖励海盗
            case 640:
            case 651:
            case 654:
            case 802:
                bool _isShowButton = true;
                _pirate2108 = null;
                // Type 802 needs a summary whose battle_get contains item 804; otherwise the whole
                // tip branch is skipped and _pirate2108 stays null.
                if (data.mtype == 802)
                {
                    if (_pMail != null)
                    {
                        _rewardItems = GlobalUtils.ParseItem(_pMail.battle_get);
                        for (int i = 0; i < _rewardItems.Length; i++)
                        {
                            var item = _rewardItems[i];
                            if (item.id == 804)
                            {
                                _pirate2108 = item;
                            }
                        }
                    }

                    if (_pirate2108 == null)
                    {
                        _isShowButton = false;
                    }
                }

                if (_isShowButton)
                {
                    _btnJumpToRewardPirate.interactable = data.mtype == 651 || data.mtype == 654 || data.mtype == 802;
                    SetResultView(true, data);
                    _isDefSide = false;
                    AdjustUISize(true);
                    // This branch needs at least two "$$" segments in the description, because it
                    // indexes elements 0 and 1.
                    _content.text = _mailInDescs[0];
                    if (data.mtype == 802)
                    {
                        // The item count picks which fleet name goes into the text.
                        _textDesc.text = Lang.Get("据点已被攻占，环形废墟中前代外星文明残留的{0}出现。击败机仆主力舰队可获得特殊奖励，点击<Color=#00FF33FF>[前往追击]</Color>",
                            _pirate2108.count == 819 ? Lang.Get("机仆主脑舰队") : Lang.Get("机仆主力舰队"));
                    }
                    else
                    {
                        _textDesc.text = _mailInDescs[1];
                    }

                    _textDesc.transform.parent.gameObject.SetActive(true);

                    // 10 extra units of height are added to the content after the tip has been
                    // turned on, and the parent is rebuilt again.
                    _content.rectTransform.sizeDelta = new Vector2(_content.rectTransform.sizeDelta.x,
                        _content.preferredHeight + 10);
                    LayoutRebuilder.ForceRebuildLayoutImmediate(_content.transform.parent.GetComponent<RectTransform>());
                }
                break;
        }

        switch (data.mtype)
        {
            case 210:
            case 250:
            case 360:
            case 420:
            case 440:
            case 460:
            case 500:
            case 541:
            case 543:
            case 545:
            case 770:
            case 769:
            case 771:
            case 764:
            case 765:
            case 767:
            case 768:
            case 653: //海盗王二次来袭成功击杀boss
            case 773:
            case 775:
            case 777: //攻打地穴失败
            case 782:
            case 790:
            case 796:
            case 799:
            case 580:
            case 803: //157邮件:攻打机仆止转攻打。
            case 807:
            case 811:
                SetResultView(false, data);
                _isDefSide = false;
                break;
        }
        switch (data.mtype)
        {
            case 220:
            case 260:
            case 310:
            case 779:
            case 792:
            case 797:
            case 804:
            case 808:
            case 812:
                SetResultView(true, data);
                _isDefSide = true;
                break;
        }

        switch (data.mtype)
        {
            case 230:
            case 270:
            case 320:
            case 710:
            case 780:
            case 793:
            case 798:
            case 805:
            case 809:
            case 813:
                SetResultView(false, data);
                _isDefSide = true;
                break;
        }

        switch (data.mtype)
        {
            case 370:
            case 380: //沦陷
            case 610:
            case 600: //服务器通知
            case 381:
                // Notice-style types show only the plain description in _resDesc; the title and
                // content stay hidden because SetResultView is not called.
                _resDesc.gameObject.SetActive(true);
                _resDesc.text = Cfg.Mail.GetMailInDesc(data.mtype, data.mail_params);
                _isDefSide = false;
                break;
        }

        if (data.mtype == 400 || data.mtype == 390) //被征收通知  保护期通知
        {
            _resDesc.gameObject.SetActive(true);
            _resDesc.text = Cfg.Mail.GetMailInDesc(data.mtype, data.mail_params);
            _isDefSide = true;
        }
    }


    void RefresVsInfo()
    {
        _mailFightInfo.SetVisible(true);
        _mailFightInfo.Refresh(_mailInfo);
    }

    void GetReward()
    {
        // Reached only from the claim button, which is shown only while _pMail is set, so the
        // claim always uses the summary's id, sid, type and cost.
        Uinfo.Instance.Mail.GainPrize(_pMail.mid, _pMail.sid, _pMail.mtype, _pMail.cost);
    }

    /// <summary>
    /// Ids 801 and 803 rank 2 and every other id ranks 1, which sorts those two after all other
    /// items.
    /// </summary>
    int Priority(P_Item item)
    {
        if (item.id == 801 || item.id == 803)
        {
            return 2;
        }
        return 1;
    }

    /// <summary>
    /// The tip layout grows both backgrounds by 80 in height (370 to 450 and 288 to 368) and moves
    /// the fight info's top offset from -370 to -450 by the same amount, to make room for the tip
    /// row.
    /// </summary>
    private void AdjustUISize(bool hasTip)
    {
        if(hasTip)
        {
            _bg1.sizeDelta = new Vector2(674,450);
            _bg2.sizeDelta = new Vector2(610,368);
            _mailFightInfo.transform.GetComponent<RectTransform>().offsetMin = new Vector3(4, 10, 0);
            _mailFightInfo.transform.GetComponent<RectTransform>().offsetMax = new Vector3(4, -450, 0);
        }
        else
        {
            _bg1.sizeDelta = new Vector2(674, 370);
            _bg2.sizeDelta = new Vector2(610, 288);
            _mailFightInfo.transform.GetComponent<RectTransform>().offsetMin = new Vector3(4, 10, 0);
            _mailFightInfo.transform.GetComponent<RectTransform>().offsetMax = new Vector3(4, -370, 0);
        }
    }
    
}

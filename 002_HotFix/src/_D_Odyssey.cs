/*
 * Displays the Odyssey activity screen: experience count, gold, unlock price, remaining time, a
 * reusable list of OdysseyItem cells and a 3D ship model. OnCreate builds the list and subscribes
 * to Odyssey, item, activity and per-second time events, and each handler acts only while the
 * dialog is showing. OnShow loads the ship, fills the header and scrolls the list near the current
 * cell. _OnShow closes the dialog once the activity is out of its duration, so every refresh path
 * also checks for expiry.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class _D_Odyssey : Dialog
{
    private Button _buyBtn;
    private Button _goBtn;
    private Button _rechargeBtn;

    private Text _countText;
    private Text _timeText;
    private Text _timeText2;
    private Text _goldText;
    private Text _priceText;

    private ScrollRect _scrollRect;
    private ListReuse3<OdysseyItem> _listView;

    private Button _firstChargeBtn;
    private Text _tipText;

    private const string DisplayModelPath = "PFB_ship_show_odyssey";
    /// <summary>
    /// Whether the player owns this ship decides which of the two ship-tip wordings
    /// ResetFirstChargeBtn uses.
    /// </summary>
    private int _shipId = 50105000;
    private Text _shipText;


    public override bool IsFullScreen()
    {
        return true;
    }

    protected override void InitRef()
    {
        _buyBtn = transform.Find<Button>("Main/Banner/BtnBuy");
        _goBtn = transform.Find<Button>("Main/Banner/ButtonGo");
        _countText = transform.Find<JDText>("Main/Banner/TextCount");
        _timeText = transform.Find<JDText>("Main/Banner/TextTime");
        _goldText = transform.Find<JDText>("Main/Title_Main/Button/Text");
        _scrollRect = transform.Find<ScrollRect>("Main/Scroll View");
        _rechargeBtn = transform.Find<Button>("Main/Title_Main/Button");
        _priceText = transform.Find<JDText>("Main/Banner/BtnBuy/Text");
        _firstChargeBtn = transform.Find<Button>("Main/Banner/ButtonFirstCharge");
        _tipText = transform.Find<JDText>("Main/Banner/TextTip");
        _timeText2 = transform.Find<JDText>("Main/Banner/TextTime2");
        _shipText = transform.Find<JDText>("Main/Banner/Text_M/TextTip");
        helpType = HelpType.Odyssey;
    }

    protected override void OnCreate()
    {
        // Cells are filled on demand by RefreshIndexInfo from OdysseyItemList.
        _listView = ListReuse3<OdysseyItem>.Create(_scrollRect.transform, RefreshIndexInfo,
            ScrollDirectionEnum.Vertical);
        _buyBtn.onClick.SetListener(() =>
        {
            AudioManager.Instace.PlaySound(AudioType.UI, 28);
            // This handler does not refresh the view itself; the UpdateOdyssey and
            // UpdatePlayerItem listeners below re-render it while it is showing.
            Singleton<OdysseyInfo>.Instance.UpGrade();
        });
        _goBtn.onClick.SetListener(() =>
        {
            AudioManager.Instace.PlaySound(AudioType.UI, 9);
            // Go routes by priority. An available first-charge reward opens that dialog.
            // Otherwise, a locked icon shows an alert, no league opens the join list, and a league
            // at level 0 opens the country dialog. Only a league above that level opens state
            // missions. Each switch to another dialog closes this one.
            if (OdysseyInfo.FirstChargeInfo != null && OdysseyInfo.FirstChargeInfo.IsAvaliable())
            {
                DialogManager.Show<_D_FirstChargeUI>().OnShow();
            }
            else
            {
                if (!Cfg.IconOpen.IsUnlock(24))
                {
                    Alert.Ok(Lang.Get("还未解锁联盟"));
                    return;
                }
                if (!Singleton<LeagueInfo>.Instance.IsInLeague())
                {
                    DialogManager.Show<_D_JoinLeagueList>().OnShow();
                    Close();
                    return;
                }
                if (Singleton<LeagueInfo>.Instance.Info.lv == 0)
                {
                    DialogManager.Show<_D_Country>().OnShow();
                    Close();
                    return;
                }
                DialogManager.Show<_D_StateMission>().OnShow();
                Close();
            }
        });
        _rechargeBtn.onClick.SetListener(() =>
        {
            AudioManager.Instace.PlaySound(AudioType.UI, 9);
            DialogManager.Show<_D_Recharge>().OnShow();
        });
        _firstChargeBtn.onClick.SetListener(() =>
        {
            AudioManager.Instace.PlaySound(AudioType.UI, 9);
            // These two buttons check IsDuration, whereas the Go button and the tip text check
            // IsAvaliable.
            if (OdysseyInfo.FirstChargeInfo != null && OdysseyInfo.FirstChargeInfo.IsDuration())
            {
                DialogManager.Show<_D_FirstChargeUI>().OnShow();
            }
        });
        _shipText.transform.parent.GetComponent<Button>().onClick.SetListener(() =>
        {
            AudioManager.Instace.PlaySound(AudioType.UI, 9);
            if (OdysseyInfo.FirstChargeInfo != null && OdysseyInfo.FirstChargeInfo.IsDuration())
            {
                DialogManager.Show<_D_FirstChargeUI>().OnShow();
            }
        });

        EventCenter.Instance.UpdateOdyssey.AddListener(delegate
        {
            if (IsShowing)
            {
                // Re-renders the header and resizes the list to the current item count; unlike
                // OnShow, no jump target is given.
                _OnShow();
                if (_listView != null)
                {
                    _listView.Refresh(Singleton<OdysseyInfo>.Instance.OdysseyItemList.Count);
                }
            }
        });

        TimeManager.Instance.TimePassSecond += time =>
        {
            if (IsShowing)
            {
                UpdateTime();
            }
        };
        
        
        EventCenter.Instance.UpdateActivityUI.AddListener(aid =>
        {
            // Only this one activity id resets the tip here, while a full activity update always
            // resets it.
            if (IsShowing && aid == 2001)
                ResetFirstChargeBtn();
        });
        EventCenter.Instance.UpdateAllActivity.AddListener(() =>
        {
            if (IsShowing)
                ResetFirstChargeBtn();
        });
        EventCenter.Instance.UpdatePlayerItem.AddListener(() =>
        {
            if (IsShowing)
            {
               
                _OnShow();
                if (_listView != null)
                {
                    _listView.Refresh(Singleton<OdysseyInfo>.Instance.OdysseyItemList.Count);
                }
            }
        });
    }

    void ResetFirstChargeBtn()
    {
        // Tip text priority: an available first-charge reward first, then a missing league or a
        // league at level 0, and otherwise the mission hint.
        if (OdysseyInfo.FirstChargeInfo != null && OdysseyInfo.FirstChargeInfo.IsAvaliable())
        {
            _tipText.text = Lang.Get("指挥官仍有首充活动的奖励未领取");
        }
        else if (!Singleton<LeagueInfo>.Instance.IsInLeague() || Singleton<LeagueInfo>.Instance.Info.lv == 0)
        {
            _tipText.text = Lang.Get("请指挥官加入联盟并解锁联盟任务");
        }
        else
        {
            _tipText.text = Lang.Get("完成联盟任务可获得航行经验");
        }

        if (Uinfo.Instance.ShipYard.HasShip(_shipId))
        {
            // The same ship text is written both to the TextTip child and to the Text on its
            // parent.
            _shipText.transform.parent.GetComponent<Text>().text = _shipText.text = Lang.Get("{0}可升至红色品质",
                Cfg.Ship.GetShipName(_shipId));
        }
        else
        {
            _shipText.transform.parent.GetComponent<Text>().text = _shipText.text = Lang.Get("获取{0},可升至红色品质",
                Cfg.Ship.GetShipName(_shipId));
        }
    }

    private static void RefreshIndexInfo(ListItem item, int index)
    {
        var cell = (OdysseyItem) item;
        // Maps a list row index straight to the same index in OdysseyItemList.
        cell.Refresh(Singleton<OdysseyInfo>.Instance.OdysseyItemList[index]);
    }

    void ShowDisplayShip()
    {
        var shipModel = _ShipDisplayControl.Instance.ShowShip(JDResources.Load<GameObject>(DisplayModelPath));
        shipModel.localScale = new Vector3(0.9f, 0.9f, 0.9f);
    }

    public override void Reshow()
    {
        // Returning to this dialog shows the ship model again, since Close shuts the ship display.
        ShowDisplayShip();
    }

    private int _pos;

    public void OnShow()
    {
        ShowDisplayShip();
        UpdateTime();
        // The scroll target sits three cells before the current one and is clamped at the ends.
        // For example, index 10 gives 7 and index 1 gives 0.
        _pos = Mathf.Clamp(Singleton<OdysseyInfo>.Instance.GetCellIndex() - 3, 0,
            Singleton<OdysseyInfo>.Instance.OdysseyItemList.Count);
        // _OnShow may close the dialog here if the activity has ended; the calls after it still
        // run.
        _OnShow();
        ResetFirstChargeBtn();
        _listView.RefreshAndJumpTo(Singleton<OdysseyInfo>.Instance.OdysseyItemList.Count, _pos);
    }

    void _OnShow()
    {
        if (!Singleton<OdysseyInfo>.Instance.IsDuration)
        {
            Close();
            return;
        }
        _goldText.text = Uinfo.Instance.Player.Info.ugold.ToString();
        _countText.text = Singleton<OdysseyInfo>.Instance.Exp.ToString();
        _priceText.text = PayConfig.UnLockOdyssey.GetPrice();
        // With the pro track unlocked, the buy button and the first time label are hidden and the
        // second label is shown. UpdateTime always writes the same text to both labels.
        if (Singleton<OdysseyInfo>.Instance.UnLockPro)
        {
            _buyBtn.gameObject.SetActive(false);
            _timeText.gameObject.SetActive(false);
            _timeText2.gameObject.SetActive(true);
        }
        else
        {
            _buyBtn.gameObject.SetActive(true);
            _timeText.gameObject.SetActive(true);
            _timeText2.gameObject.SetActive(false);
        }
    }

    private void UpdateTime()
    {
        var time = Singleton<OdysseyInfo>.Instance.LeftTime;
        if (time >= 0)
        {
            // For example, 90061 seconds shows as 25 hours 1 minute 1 second, because TotalHours
            // lets hours go past 24. 200000 seconds shows as 2 days.
            TimeSpan e = new TimeSpan(0, 0, (int) time);
            // Up to 172800 seconds (48 hours), the time shows as hours, minutes and seconds.
            // Beyond that, only whole days are shown.
            if (time <= 172800)
            {
                var d = Lang.Get("有效期 {0}小时{1}分{2}秒", (int)e.TotalHours, e.Minutes, e.Seconds);
                _timeText.text = d;
                _timeText2.text = d;
            }
            else
            {
                var d2 = Lang.Get("有效期 {0}天", e.Days);
                _timeText.text = d2;
                _timeText2.text = d2;
            }
        }
        else
        {
            // A negative remaining time shows the ended text on both labels.
            _timeText.text = Lang.Get("已结束");
            _timeText2.text = Lang.Get("已结束");
        }
    }

    public override void Close()
    {
        // The ship model display is shut down before the base dialog closes.
        _ShipDisplayControl.Instance.CloseShipShow();
        base.Close();
    }
}

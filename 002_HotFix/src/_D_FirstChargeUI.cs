/*
 * First-recharge activity dialog that shows up to three rewards, a rotating ship model for the
 * main reward, a countdown, and either a recharge or a claim button. OnCreate reads the activity
 * from OdysseyInfo, wires buttons, events and a per-second timer, then fills the reward slots
 * once. OnShow and the activity events re-read the activity and set the button state, closing the
 * dialog when the activity is missing or outside its duration. Close hides the ship model, and
 * OnShow shows it again from _shipId.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class _D_FirstChargeUI : Dialog
{
    private Text[] _nameTexts;
    private Text[] _countTexts;
    private Image[] _iconImages;
    private Image[] _iconQuas;
    private Text _time;
    private Button _rechargeBtn;
    private Button _getAwardBtn;
    private Text _btnText;

    private ActInfo_2001 _firstRechargeActivity;
    private List<RewardItem> _rewardList;

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void InitRef()
    {
        _nameTexts = new Text[3];
        _nameTexts[0] = transform.Find<Text>("Main/Icon_Reward/01/Text_Name");
        _nameTexts[1] = transform.Find<Text>("Main/Icon_Reward/02/Text_Name");
        _nameTexts[2] = transform.Find<Text>("Main/Icon_Reward/03/Text_Name");

        _countTexts = new Text[3];
        _countTexts[0] = transform.Find<Text>("Main/Icon_Reward/01/Text_Count");
        _countTexts[1] = transform.Find<Text>("Main/Icon_Reward/02/Text_Count");
        _countTexts[2] = transform.Find<Text>("Main/Icon_Reward/03/Text_Count");

        _iconImages = new Image[3];
        _iconImages[0] = transform.Find<Image>("Main/Icon_Reward/01/Img_Icon");
        _iconImages[1] = transform.Find<Image>("Main/Icon_Reward/02/Img_Icon");
        _iconImages[2] = transform.Find<Image>("Main/Icon_Reward/03/Img_Icon");

        _iconQuas = new Image[3];
        _iconQuas[0] = transform.Find<Image>("Main/Icon_Reward/01/Img_qua");
        _iconQuas[1] = transform.Find<Image>("Main/Icon_Reward/02/Img_qua");
        _iconQuas[2] = transform.Find<Image>("Main/Icon_Reward/03/Img_qua");

        _time = transform.Find<JDText>("Main/TextTime");

        _rechargeBtn = transform.Find<Button>("Main/Btn_Recharge");

        _getAwardBtn = transform.Find<Button>("Main/Btn_Get");

        _btnText = transform.Find<JDText>("Main/Btn_Get/Text");
    }

    protected override void OnCreate()
    {
        // InitData must come first, because InitUI reads _rewardList and MainReward from the
        // activity it stores.
        InitData();

        InitListener();

        InitUI();
    }

    public void OnShow()
    {
        // _shipId stays -1 until InitUI runs. After that it holds the main reward id, reshown each
        // time because Close hides the model.
        if (_shipId != -1)
        {
            _ShipDisplayControl.Instance.ShowShip(_shipId, _ShipDisplayControl.DisplayMode.AutoRotateOnly);
        }

        _firstRechargeActivity = OdysseyInfo.FirstChargeInfo;

        UpdateUI(_firstRechargeActivity._data.aid);
    }

    public override void Close()
    {
        _ShipDisplayControl.Instance.CloseShipShow();
        base.Close();
    }

    private void InitData()
    {
        _firstRechargeActivity = OdysseyInfo.FirstChargeInfo;
        _rewardList = _firstRechargeActivity.RewardList;
    }

    private void InitListener()
    {
        _rechargeBtn.onClick.AddListener(OnClickRechargeBtn);

        _getAwardBtn.onClick.AddListener(OnClickGetAwardBtn);

        // These listeners are added once at creation and removed when the dialog is destroyed.
        AddTimePassSecondEvent(UpdateTime);

        AddEvent(EventCenter.Instance.UpdateActivityUI, UpdateUI);
        AddEvent(EventCenter.Instance.UpdateAllActivity, () => { UpdateUI(2001); });
    }

    private int _shipId = -1;

    private void InitUI()
    {
        var id = _firstRechargeActivity.MainReward.id;

        // The main reward's id is passed straight to the ship display as the ship id.
        _shipId = id;

        _ShipDisplayControl.Instance.ShowShip(id, _ShipDisplayControl.DisplayMode.AutoRotateOnly);

        JDDebug.Dump(_rewardList, "");
        // Slots are filled up to the shorter of the reward list and the three slots, so extra
        // rewards are not displayed.
        for (int i = 0; i < _rewardList.Count && i < _iconImages.Length; i++)
        {
            var showItem = ItemForShow.Create(_rewardList[i].id, _rewardList[i].count, -1);
            _iconImages[i].sprite = showItem.GetIcon();
            _iconQuas[i].color = _ColorConfig.GetQuaColorHSV(showItem.GetQua());

            // A copy of the loop index is captured so each button opens the tip for its own slot.
            int tempIndex = i;

            _iconImages[i].GetComponent<Button>().onClick.SetListener(() =>
            {
                ItemHelper.ShowTip(_rewardList[tempIndex].id, _rewardList[tempIndex].count, _iconImages[tempIndex].transform);
            });

            _countTexts[i].text = "x" + GLobal.NumFormat(showItem.GetCount());
            _nameTexts[i].text = showItem.GetName();
        }
    }

    private void UpdateTime(long stamp)
    {
        if (_firstRechargeActivity == null)
        {
            return;
        }

        // Before startts the start description is shown, then LeftTime counts down, and a negative
        // LeftTime means the activity has ended.
        if (stamp - _firstRechargeActivity._data.startts < 0)//还未开始
        {
            _time.text = GlobalUtils.GetActivityStartTimeDesc(_firstRechargeActivity._data.startts);
        }
        else if (_firstRechargeActivity.LeftTime >= 0)//活动开始
        {
            // LeftTime seconds are split into days through seconds; for example, 90061 becomes 1
            // day, 1 hour, 1 minute and 1 second.
            TimeSpan ts = new TimeSpan(0, 0, (int)_firstRechargeActivity.LeftTime);
            _time.text = string.Format(Lang.Get("活动倒计时 {0}天{1}小时{2}分{3}秒"),
                                       ts.Days, ts.Hours, ts.Minutes, ts.Seconds);
        }
        else
        {
            _time.text = Lang.Get("活动已经结束");
        }
    }

    private void UpdateUI(int aid)
    {
        if (gameObject == null)
        {
            //已经被销毁
            return;
        }

        // Updates while hidden or for other activity ids are ignored. The all-activity event
        // passes 2001, so it reaches the checks below.
        if (!IsShowing)
        {
            return;
        }

        if (aid != 2001)
        {
            return;
        }

        _firstRechargeActivity = OdysseyInfo.FirstChargeInfo;

        if (OdysseyInfo.FirstChargeInfo == null || !OdysseyInfo.FirstChargeInfo.IsDuration())
        {
            Close();
            return;
        }

        // Until every reward is claimed, exactly one button shows: claim when a reward is
        // claimable, recharge otherwise. Once everything is claimed, the claim button stays with
        // claimed text and is dimmed to 0.67 alpha.
        if (!_firstRechargeActivity._data.get_all_reward)
        {
            _rechargeBtn.gameObject.SetActive(!_firstRechargeActivity._data.can_get_reward);
            _getAwardBtn.gameObject.SetActive(_firstRechargeActivity._data.can_get_reward);

            _btnText.text = Lang.Get("领取");
            _getAwardBtn.GetComponent<Image>().color = new Color(1, 1, 1, 1);

        }
        else
        {
            _rechargeBtn.gameObject.SetActive(false);
            _getAwardBtn.gameObject.SetActive(true);

            _btnText.text = Lang.Get("已领取");
            _getAwardBtn.GetComponent<Image>().color = new Color(1, 1, 1, 0.67f);
        }

    }

    private void OnClickRechargeBtn()
    {
        DialogManager.Show<_D_Recharge>().OnShow(0);
    }

    private void OnClickGetAwardBtn()
    {
        // The request is skipped when the activity info is gone.
        if (OdysseyInfo.FirstChargeInfo != null)
        {
            OdysseyInfo.FirstChargeInfo.RequestGetAward();
        }
    }
}

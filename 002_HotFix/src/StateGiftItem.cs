/*
 * Renders one gift row in the gift dialog and drives its countdown. Refresh stores the gift and
 * the owning dialog, picks an opened or unopened layout, then forces the delete button for expired
 * gifts. The button listeners and the per-second timer added in OnCreate read those stored fields,
 * so they act on whatever gift the reused row last received.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class StateGiftItem : ListItem
{
    private Text _name;
    private Text _time;
    private Text _reward;
    private Button _open;
    private Button _delete;
    private Image _icon;
    private P_StateGiftItem _gift;
    _D_StateGift _dialog;

    public override void OnCreate()
    {
        _name = transform.Find<Text>("Text_name");
        _time = transform.Find<Text>("Text_time");
        _reward = transform.Find<Text>("Text_reward");
        _icon = transform.Find<Image>("Icon/Img_icon");
        _open = transform.Find<Button>("Btn_open");
        _delete = transform.Find<Button>("Btn_delete");
        _delete.onClick.AddListener(() =>
        {
            Uinfo.Instance.StateGift.DeleteOneStateGift(_gift);
        });
        _open.onClick.AddListener(() =>
        {
            Uinfo.Instance.StateGift.OpenUserStateGiftInfo(_gift);
        });
        // The subscription lasts as long as the row and redraws only while the owning dialog is
        // showing.
        TimeManager.Instance.TimePassSecond += (ts) =>
        {
            if (_dialog.IsShowing)
            {
                RefreshTime(ts);
            }
        };
    }

    public void Refresh(P_StateGiftItem gift, _D_StateGift dialog)
    {
        _dialog = dialog;
        _gift = gift;
        cfg_item cfg = Cfg.Item.GetItemData(gift.gift_id);
        _name.text = cfg.name;
        _name.color = _ColorConfig.GetQuaColor(cfg.qua);
        // A non-empty get_reward marks a gift that is already opened: it shows its rewards and a
        // delete button instead of the open button and timer.
        if (!string.IsNullOrEmpty(gift.get_reward))
        {
            _delete.gameObject.SetActive(true);
            _open.gameObject.SetActive(false);
            _reward.text = GetRewardStr(gift.get_reward);
            _time.gameObject.SetActive(false);
            _icon.sprite = Cfg.Item.GetItemIcon(gift.icon_id);
        }
        else
        {
            _delete.gameObject.SetActive(false);
            _open.gameObject.SetActive(true);
            _reward.text = string.Empty;
            _time.gameObject.SetActive(true);
            _icon.sprite = JDResources.Load<Sprite>("Item/20081");
        }
        var now = TimeManager.ServerTimestamp;
        // Expiry overrides either layout, so an unopened gift past end_ts can only be deleted.
        if (gift.end_ts < now)
        {
            _open.gameObject.SetActive(false);
            _delete.gameObject.SetActive(true);
        }
        RefreshTime(now);
    }

    private void RefreshTime(long ts)
    {
        // Opened gifts have their time text hidden, so the countdown is skipped for them.
        if (!string.IsNullOrEmpty(_gift.get_reward))
        {
            return;
        }
        if (_gift.end_ts < ts)
        {
            _time.text = Lang.Get("已超时");
        }
        else
        {
            // Example: end_ts 1000 and ts 940 give 60 seconds; at ts 1000 the gift is not yet
            // expired and shows 0.
            int delta = Mathf.Max(0, (int)(_gift.end_ts - ts));
            _time.text = string.Format(Lang.Get("礼包离开倒计时 {0}"), GLobal.TimeFormat(delta));
        }
    }

    public string GetRewardStr(string str)
    {
        if (string.IsNullOrEmpty(str))
        {
            throw new Exception("state gift reward should not be null");
        }
        // Each parsed entry becomes one quality-coloured "name x count" line, and every line ends
        // in a newline.
        var parsedArray = GlobalUtils.ParseItem(str);
        string rewardInfo = string.Empty;
        for (int i = 0; i < parsedArray.Length; i++)
        {
            var tempCfg = Cfg.Item.GetItemData(parsedArray[i].id);
            rewardInfo += string.Format(
                "<color={0}>{1}</color>\n",
                _ColorConfig.GetQuaColorText(tempCfg.qua),
                Lang.Get("{0}x{1}",tempCfg.name,parsedArray[i].count)
                );
        }
        return rewardInfo;
    }
}

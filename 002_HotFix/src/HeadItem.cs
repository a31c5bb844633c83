/*
 * Displays one avatar frame as a row in the head-frame dialog and lets the player claim its
 * mission reward or wear it. Refresh must run first: it stores the player's frame record, the
 * mission record, the dialog and a refresh callback, fills the name, colour and description, then
 * calls SetLock to choose which widgets show. The wear button uses those stored fields to call the
 * server, then invokes the callback so the owning dialog can rebuild its rows. UpdateTime reads
 * the same fields to redraw the expiry countdown of item 13014, and it reads _dialog, so it needs
 * a prior Refresh.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class HeadItem : ListItem
{
    private Image _frame;
    private GameObject _new;
    private GameObject _lock;
    private GameObject _wearingObj;
    private Image _head;
    private Text _name;
    private Text _desc;
    private Button _wear;
    private Text _btnText;
    private GameObject _notHave;
    
    private int _itemId;
    private Action _refresh;
    private bool _wearing;
    private long _endTs;
    private P_FrameMission _mission;
    private _D_HeadFrame _dialog;

    public override void OnCreate()
    {
        _new = transform.Find("Img_new").gameObject;
        _frame = transform.Find<Image>("Img_frame");
        _lock = transform.Find("Img_lock").gameObject;
        _wearingObj = transform.Find("Img_wearing").gameObject;
        _head = transform.Find<Image>("Img_head");
        _name = transform.Find<Text>("Text_name");
        _desc = transform.Find<Text>("Text_desc");
        _wear = transform.Find<Button>("Btn_wear");
        _btnText = _wear.transform.GetComponentInChildren<Text>();
        _notHave = transform.Find("Obj_note").gameObject;
        // A finished mission whose reward is unclaimed takes priority over wearing, so the same
        // button claims first. Only after that does it check ownership and then equip. Both server
        // calls end in _refresh.
        _wear.onClick.AddListener(() =>
        {
            if (_mission != null && _mission.finished == 1 && _mission.get_reward == 0)
            {
                Singleton<PlayerInfo>.Instance.GetFrameMissionReward(_mission.tid,() =>
                {
                    _refresh?.Invoke();
                });
                return;
            }

            // Item id 0 is the starting frame and skips the bag check, so it can always be worn.
            if (_itemId != 0 && Uinfo.Instance.Bag.GetItemCount(_itemId) == 0)
            {
                Alert.Ok(Lang.Get("未获得该物品,暂时无法佩戴"));
                return;
            }
            Uinfo.Instance.Player.SelectHeadFrame(_itemId, () =>
            {
                _refresh?.Invoke();
            });
        });
    }

    /// <summary>
    /// Acts only while the dialog is showing, the stored end timestamp is not negative and this row
    /// shows item 13014. Example with ts = 1000: an end of 1600 shows 600 remaining and passes
    /// locked = false; an end of 0 shows the plain description and passes locked = true; an end of
    /// 900 shows the expired text and passes locked = true.
    /// </summary>
    public void UpdateTime(long ts)
    {
        if (!_dialog.IsShowing)
            return;
        if (_endTs < 0)
            return;
        if (_itemId != 13014)
            return;
        // When the bag holds none of the item, only the base description is restored and the lock
        // state is left as Refresh set it.
        if (Uinfo.Instance.Bag.GetItemCount(_itemId) <= 0)
        {
            _desc.text = Cfg.Item.GetItemDesc(13014);
            return;
        }
        bool hasEndTime;
        if (_endTs > ts)
        {
            hasEndTime = false;
            // The remaining span _endTs - ts is narrowed to int before formatting.
            _desc.text = Cfg.Item.GetItemDesc(13014) + "\n" + string.Format(Lang.Get("有效期剩余 {0}"), GlobalUtils.UseTimeFormat((int)(_endTs - ts)));
        }
        else if (_endTs == 0)
        {
            hasEndTime = true;
            _desc.text = Cfg.Item.GetItemDesc(13014);
        }
        else
        {
            hasEndTime = true;
            _desc.text = Cfg.Item.GetItemDesc(13014) + "\n" + string.Format(Lang.Get("物品已过期"));
        }
        bool reward = _mission != null && _mission.finished == 1 && _mission.get_reward == 0;
        SetLock(hasEndTime, _wearing, reward);
    }

    /// <summary>
    /// A null myFrame gives _endTs = 0 and, for any nonzero id, a locked row. The row counts as
    /// worn when the profile's photo_frame equals itemId.
    /// </summary>
    public void Refresh(P_HeadFrame myFrame, P_FrameMission myMission, int itemId, _D_HeadFrame dialog, Action refresh)
    {
        _dialog = dialog;
        _mission = myMission;
        _endTs = myFrame == null ? 0 : myFrame.limit_ts;
        _wearing = Singleton<PlayerInfo>.Instance.Info.photo_frame == itemId;
        _refresh = refresh;
        _frame.sprite = SpriteConfig.LoadFrame(itemId);
        _itemId = itemId;
        bool locked = itemId != 0 && myFrame == null;
        // Id 0 does not use the item config; its name, description and colour are fixed here.
        if (itemId == 0)
        {
            _name.text = Lang.Get("铜冠头饰");
            _desc.text = Lang.Get("初始头像框");
            _name.color = new Color(0.8f,0.7f,0.5f);
            _new.SetActive(false);
        }
        else
        {
            cfg_item itemConfig = Cfg.Item.GetItemData(itemId);
            _name.text = itemConfig.name;
            _desc.text = itemConfig.desc;
            // Ids 13008 and 13007 get fixed name colours; the rest use their quality colour. Only
            // 13014 turns on the new marker.
            if (itemId == 13008)
            {
                _name.color = new Color(0.9f, 0.9f, 0.9f);
                _new.SetActive(false);
            }else if (itemId == 13007)
            {
                _name.color = new Color(1f, 0.8f, 0f);
                _new.SetActive(false);
            }else if (itemId == 13032)
            {
                _name.color = _ColorConfig.GetQuaColor(itemConfig.qua);
                _new.SetActive(false);
            }else if (itemId == 13033)
            {
                _name.color = _ColorConfig.GetQuaColor(itemConfig.qua);
                _new.SetActive(false);
            }else if (itemId == 13014)
            {
                _name.color = _ColorConfig.GetQuaColor(itemConfig.qua);
                _new.SetActive(true);
                // The expiry line is appended only while the bag holds the item, measured against
                // the server timestamp. An end of 0 keeps just the config description.
                if (Uinfo.Instance.Bag.GetItemCount(_itemId) > 0)
                {
                    if (_endTs > TimeManager.ServerTimestamp)
                    {
                        _desc.text += "\n" + string.Format(Lang.Get("有效期剩余 {0}"),
                                          GLobal.TimeFormat(_endTs - TimeManager.ServerTimestamp, false, true));
                    }
                    else if (_endTs == 0)
                    {
                        _desc.text = itemConfig.desc;
                    }
                    else
                    {
                        _desc.text += "\n" + string.Format(Lang.Get("物品已过期"));
                    }
                }
            }
            else
            {
                _name.color = _ColorConfig.GetQuaColor(itemConfig.qua);
                _new.SetActive(false);
            }
        }
        
        // Same claimable test as the click handler: finished == 1 and get_reward == 0.
        bool reward = _mission != null && _mission.finished == 1 && _mission.get_reward == 0;
        SetLock(locked,_wearing, reward);
    }

    /// <summary>
    /// _btnText is shared between the claim and wear labels, so every path that shows the button
    /// sets its text. Locked rows show the button only when a reward is claimable. Unlocked, worn
    /// rows show the player's own head icon from Info.uphoto and hide the button.
    /// </summary>
    public void SetLock(bool locked,bool wearing, bool reward)
    {
        if (locked)
        {
            _lock.SetActive(true);
            _wearingObj.SetActive(false);
            _head.gameObject.SetActive(false);
            if (reward)
            {
                _notHave.SetActive(false);
                _wear.gameObject.SetActive(true);
                _btnText.text = Lang.Get("领取");
            }
            else
            {
                _notHave.SetActive(true);
                _wear.gameObject.SetActive(false);
            }
            return;
        }
        _lock.SetActive(false);
        _notHave.SetActive(false);
        if (wearing)
        {
            _head.gameObject.SetActive(true);
            _head.sprite = Cfg.Role.GetHeadIcon(Uinfo.Instance.Player.Info.uphoto);
            _wearingObj.SetActive(true);
            _wear.gameObject.SetActive(false);
        }
        else
        {
            _head.gameObject.SetActive(false);
            _wearingObj.SetActive(false);
            _wear.gameObject.SetActive(true);
            _btnText.text = Lang.Get("佩戴");
        }
    }
}

/*
 * Lists every configured chat title with its ownership state, whether it is being worn and its
 * remaining validity. RefreshTitles rebuilds one PlateItem per config entry, pairing it with the
 * player's P_ChatTitle of the same id, or null when the title is not owned. Update uses a JDTimer
 * to call UpdateTime on each row once per second, which redraws the remaining time. Each row
 * receives RefreshTitles as a callback, so the whole list is rebuilt after a wear request
 * completes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class _D_Top_NamePlate : Dialog
{
    private ListView _listView;

    private Button _closeBtn;

    private JDTimer _timer = new JDTimer(0);

    protected override void InitRef()
    {
    }

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void OnCreate()
    {
        // References are looked up here, because InitRef is left empty in this dialog.
        _listView = ListView.Create<PlateItem>(transform.Find("Content/Scroll View"));
        _closeBtn = transform.Find<Button>("CloseButton", isLanguageText: true);
        _closeBtn.onClick.AddListener(Close);
    }

    public void OnShow()
    {
        RefreshTitles();
    }

    public void RefreshTitles()
    {
        _listView.Clear();
        List<cfg_item_chat_title> list = Cfg.Title.Data.Values.ToList();
        List<P_ChatTitle> chatTitlesInfo = Singleton<PlayerInfo>.Instance.ChatTitlesInfo;
        for (int i = 0; i < list.Count; i++)
        {
            cfg_item_chat_title cfg_title = list[i];
            // Find returns null when the player does not own the title, and the row is then drawn
            // as locked.
            P_ChatTitle my_title = chatTitlesInfo.Find(
                (P_ChatTitle t) => t.title_id == cfg_title.id
            );
            _listView.AddItem<PlateItem>().Refresh(cfg_title, my_title, this, RefreshTitles);
        }
    }

    public override void Update()
    {
        if (_timer.PerSecond())
        {
            // The cast relies on every row being a PlateItem, which is the only model this list
            // creates.
            foreach (ListItem listItem in _listView._listItems)
            {
                (listItem as PlateItem).UpdateTime(TimeManager.ServerTimestamp);
            }
        }
    }
}
public class PlateItem : ListItem
{
    private Image _title;
    private GameObject _wearingObj;
    private Text _name;
    private Text _desc;
    private Button _wear;
    private GameObject _notHave;

    private System.Action _refresh;
    private cfg_item_chat_title _cfg_title;
    private P_ChatTitle _my_title;
    private bool Wearing => _my_title != null && _my_title.wearing == 1;

    public override void OnCreate()
    {
        _title = transform.Find<Image>("Icon/Img_title", isLanguageText: true);
        _wearingObj = transform.Find("Img_wearing").gameObject;
        _name = transform.Find<Text>("Text_name", isLanguageText: true);
        _desc = transform.Find<Text>("Text_desc", isLanguageText: true);
        _wear = transform.Find<Button>("Btn_wear", isLanguageText: true);
        _notHave = transform.Find("Obj_note").gameObject;

        // Tapping wear on an unowned title only shows an alert. Otherwise the selection is sent,
        // and its callback reruns the dialog's RefreshTitles.
        _wear.onClick.AddListener(delegate
        {
            if (_my_title == null)
            {
                Alert.Ok(Lang.Get("未获得该物品,暂时无法佩戴"));
                return;
            }

            Uinfo.Instance.Player.SelectChatTitle(_cfg_title.id, () =>
            {
                _refresh?.Invoke();
            });
        });
    }

    private _D_Top_NamePlate _dialog;

    public void UpdateTime(long ts)
    {
        // Rows of a hidden dialog are not updated.
        if (!_dialog.IsShowing) return;

        // An end time of 0, either unowned or no limit_ts, shows the tips. A future end time shows
        // the days left, and a past one shows the tips followed by the expired text.
        long end = _my_title == null ? 0 : _my_title.limit_ts;
        if (end > ts)
        {
            TimeSpan timeSpa = new TimeSpan(0, 0, (int)(end - ts));
            // Days drops the remainder, so 100000 seconds left shows 1 day.
            _desc.text = string.Format(Lang.Get("有效期剩余 {0}天"), timeSpa.Days);
        }
        else if (end == 0)
        {
            _desc.text = _cfg_title.tips;
        }
        else
        {
            _desc.text = _cfg_title.tips + "\n" + string.Format(Lang.Get("物品已过期"));
        }

        // A row is locked only when the title is not owned. An owned but expired title stays
        // unlocked.
        var locked = _my_title == null;
        SetLock(locked, Wearing);
    }

    public void Refresh(cfg_item_chat_title cfg_title, P_ChatTitle my_title, _D_Top_NamePlate dialog, System.Action refresh)
    {
        // _dialog is stored before UpdateTime runs at the end, because UpdateTime reads
        // _dialog.IsShowing.
        this._dialog = dialog;
        this._cfg_title = cfg_title;
        this._my_title = my_title;
        this._refresh = refresh;

        _title.sprite = Cfg.Title.GetIcon1(cfg_title.id);
        _name.text = cfg_title.title;

        UpdateTime(TimeManager.ServerTimestamp);
    }

    public void SetLock(bool locked, bool wearing)
    {
        // There are three states. Locked shows only the not-owned node. An owned title that is
        // being worn shows the wearing marker. An owned title that is not worn shows the wear
        // button.
        if (locked)
        {
            _notHave.SetActive(true);
            _wear.gameObject.SetActive(false);
            _wearingObj.gameObject.SetActive(false);
        }
        else
        {
            _notHave.SetActive(false);
            if (wearing)
            {
                _wearingObj.gameObject.SetActive(true);
                _wear.gameObject.SetActive(false);
            }
            else
            {
                _wearingObj.gameObject.SetActive(false);
                _wear.gameObject.SetActive(true);
            }
        }
    }
}

/*
 * Shows up to six world buff icons, each with a remaining-time label. The constructor clones the
 * buff model under each anchor button and subscribes Refresh to the world buff update event. Start
 * fills the icons, then starts a ZensaDexObjectTimer with 1f that calls Update, which ticks each
 * icon's countdown. Clicking an anchor or an icon opens the _D_Buff dialog.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

public class _BuffIconBar {
    ObjectGroup UI;
    public GameObject gameObject {
        get;
        private set;
    }

    List<BuffIcon> _buffIcons;
    const int MAX_ICON = 6;

    public _BuffIconBar(ObjectGroup ui) {
        UI = ui;
        gameObject = ui.gameObject;
        _buffIcons = new List<BuffIcon>();
        ObjectGroup modelBuff = UI.Get<ObjectGroup>("_buffItemModel");
        // The anchors are found by name, _buffAnchor0 through _buffAnchor5, one per slot.
        for (int i = 0; i < MAX_ICON; i++) {
            Button btnAnchor = UI.Get<Button>("_buffAnchor" + i);

            btnAnchor.onClick.AddListener(() => DialogManager.Show<_D_Buff>().Show());

            var buffGo = ObjectGroup.Instantiate(modelBuff);
            buffGo.transform.SetParent(btnAnchor.transform, false);
            buffGo.transform.localPosition = Vector3.zero;
            _buffIcons.Add(new BuffIcon(buffGo, btnAnchor.gameObject));
        }

        EventCenter.Instance.WorldBuffUpdate.AddListener(Refresh);
    }

    /// <summary>
    /// One slot. Its gameObject is the anchor, so Close hides the anchor together with the cloned
    /// icon under it.
    /// </summary>
    class BuffIcon {
        bool _isShow;
        int _itemID;
        int _endTS;
        ObjectGroup UI;

        public GameObject gameObject {
            get;
            private set;
        }
        Image _buffIcon;
        Text _txtTime;
        GameObject _bgGo;

        public BuffIcon(ObjectGroup ui, GameObject Anchor) {
            gameObject = Anchor;
            UI = ui;
            ui.gameObject.SetActive(true);
            _buffIcon = UI.Get<Image>("_buffIcon");
            _txtTime = UI.Get<Text>("_txtTime");
            _bgGo = UI.Get<GameObject>("Image");
            _buffIcon.raycastTarget = true;
            UI.Get<Button>("_buffIcon").onClick.AddListener(() => DialogManager.Show<_D_Buff>().Show());
            _isShow = true;
        }

        public void SetBuffInfo(int itemID, int endTS) {
            gameObject.SetActive(true);
            _isShow = true;
            _itemID = itemID;
            _endTS = endTS;
            _buffIcon.sprite = Cfg.Item.GetItemIcon(_itemID);
            // A negative end timestamp marks a buff without expiry. Its time text and background
            // are hidden, and Update leaves it alone.
            if (endTS < 0) {
                _bgGo.SetActive(false);
                _txtTime.gameObject.SetActive(false);
            } else {
                _bgGo.SetActive(true);
                _txtTime.gameObject.SetActive(true);
            }
            Update();
        }

        public void Close() {
            gameObject.SetActive(false);
            _isShow = false;
        }

        public void Update() {
            if (_isShow) {
                if (_endTS < 0) {
                    return;
                }
                // Once server time passes the end timestamp, the slot closes itself and stays
                // closed until the next Refresh.
                if (_endTS < TimeManager.ServerTimestamp) {
                    Close();
                } else {
                    _txtTime.text = WorldUtils.getLastTime_shortCut(_endTS);
                }
            }
        }
    }

    /// <summary>
    /// Every slot is closed first, so slots left from a longer earlier list don't stay visible.
    /// Slots are then filled in list order, and buffs past the sixth are not shown. Example: eight
    /// buffs fill slots 0–5; two buffs leave slots 2–5 hidden.
    /// </summary>
    public void Refresh() {
        for (int i = 0; i < _buffIcons.Count; i++) {
            _buffIcons[i].Close();
        }
        var data = Uinfo.Instance.WorldBuff.BuffList;
        int size = data.Count;
        for (int i = 0; i < size; i++) {
            if (i < _buffIcons.Count) {
                var item = data[i];
                _buffIcons[i].SetBuffInfo(item.itemid, item.end_ts);
            }
        }
    }

    public void Start() {
        Refresh();
        StartUpdate();
    }

    ZensaDexObjectTimer _timer;
    private void StartUpdate() {
        // Stopping any earlier timer first keeps a repeated Start from running two timers.
        ClearTimer();
        _timer = ZensaDexObjectTimer.StartNew(gameObject, 1f, Update);
    }

    private void ClearTimer() {
        if (_timer != null) {
            _timer.Stop();
            _timer = null;
        }
    }

    public void Update() {
        for (int i = 0; i < _buffIcons.Count; i++) {
            _buffIcons[i].Update();
        }
    }
}

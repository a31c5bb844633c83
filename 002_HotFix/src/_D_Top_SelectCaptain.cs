/*
 * Lists the captains that match a ship's type, can narrow them by tag, and lets the player appoint
 * one to the ship or remove the current one through CaptainInfo.AppointCaptain. OnShow records the
 * ship, the tag, the captain the ship had on opening (_oldCid) and a callback. It then builds a
 * sorted grid three captains wide and sends each selection through OnSelectCaptain, which stores
 * _cid and toggles the buttons. The listeners set in OnCreate read _cid, _oldCid and _shipId at
 * click time, and they pass _cid to the callback once an appointment completes. OnClose resets
 * that state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class _D_Top_SelectCaptain : Dialog
{
    private ListView _captainList;
    private Button _btnOk;
    private Button _btnTakeOff;
    private Button _btnCancel;
    private Button _btnCancel2;
    private Button _btnSearch;
    private Image _imgType;
    private Text _txtType;
    private RectTransform _contentAll;
    private Text _txtNoneSelectCaptain;
    private Text _txtNoneCaptain;

    private GameObject _objUniquePanel;
    private _SelectCaptainDetail _selectCaptainDetail;

    /// <summary>
    /// Row pitch in pixels used to size the scroll content.
    /// </summary>
    private const int SpacingY = 232;

    /// <summary>
    /// _cid is the highlighted captain, 0 when none; _oldCid is the captain the ship had when the
    /// dialog opened; _tag is the filter tag, 0 meaning no filter.
    /// </summary>
    private int _cid;
    private int _shipId;
    private int _tag;
    private int _oldCid;
    private Action<int> _callback;

    public override DialogDestroyPattern DestroyPattern
    {
        get { return DialogDestroyPattern.Delay; }
    }

    /// <summary>
    /// Widgets are found by fixed hierarchy paths, which must match the prefab; list cells are
    /// _SelectCaptainItem and the detail panel gets a _SelectCaptainDetail behaviour added at
    /// runtime.
    /// </summary>
    protected override void InitRef()
    {
        _btnOk = transform.Find<Button>("Main/Button/ButtonSelect");
        _btnTakeOff = transform.Find<Button>("Main/Button/ButtonTakeOff");
        _btnCancel = transform.Find<Button>("Main/Button/ButtonCancel");
        _btnCancel2 = transform.Find<Button>("Main/Button/ButtonCancel2");
        _btnSearch = transform.Find<Button>("Main/UniquePanel/Search/ButtonSearch");
        _txtType = transform.Find<Text>("Main/UniquePanel/Search/ButtonSearch/Text");
        _imgType = transform.Find<Image>("Main/UniquePanel/Search/ButtonSearch/Button");
        _txtNoneSelectCaptain = transform.Find<Text>("Main/UniquePanel/TextNoneSelectCaptain");
        _txtNoneCaptain = transform.Find<Text>("Main/UniquePanel/TextNoneCaptain");
        _captainList = ListView.Create<_SelectCaptainItem>(transform.Find("Main/UniquePanel/Scroll View"));
        _selectCaptainDetail = transform.Find("Main/UniquePanel/UniqueHero").gameObject.AddBehaviour<_SelectCaptainDetail>();
    }

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void OnCreate()
    {
        // With _cid 0 the click removes the ship's captain; otherwise it appoints _cid, asking
        // first when that captain already commands another ship.
        _btnOk.onClick.SetListener(() =>
        {
            if (_cid == 0) // 摘除舰长
            {
                // Removal appoints the ship's current captain to ship id 0; if the ship has no
                // captain the click does nothing.
                if (Singleton<CaptainInfo>.Instance.IsShipHasCaptain(_shipId))
                {
                    var captain = Singleton<CaptainInfo>.Instance.ShipToCaptain[_shipId];
                    Singleton<CaptainInfo>.Instance.AppointCaptain(captain, 0, false, () =>
                    {
                        Close();
                        AudioManager.Instace.PlaySound(AudioType.SFX, 136);
                        if (_callback != null) _callback(_cid);
                    });
                }
                return;
            }
            var mapCaptainToShip = Singleton<CaptainInfo>.Instance.CaptainToShip;
            if (mapCaptainToShip.ContainsKey(_cid)) // 该舰长已指派其他类型船
            {
                // Only the confirmed branch passes true as the third AppointCaptain argument;
                // closing, the sound and the callback all wait for AppointCaptain's completion
                // action.
                var alert = Alert.YesNo(Lang.Get("{0}已经被指派为{1}指挥官, 确定更换指派的战舰么?",
                    Cfg.Captain.GetCaptainName(_cid),
                    Cfg.Ship.GetShipName(mapCaptainToShip[_cid])));
                alert.SetYesCallback(() =>
                {
                    alert.Close();
                    Singleton<CaptainInfo>.Instance.AppointCaptain(this._cid, this._shipId, true, () =>
                    {
                        Close();
                        AudioManager.Instace.PlaySound(AudioType.SFX, 136);
                        if (_callback != null) _callback(_cid);
                    });
                });
            }
            else
            {
                Singleton<CaptainInfo>.Instance.AppointCaptain(this._cid, this._shipId, false, () =>
                {
                    Close();
                    AudioManager.Instace.PlaySound(AudioType.SFX, 136);
                    if (_callback != null) _callback(_cid);
                });
            }
        });

        // Acts only when the highlighted captain is the one the ship had on opening and the ship
        // still has a captain; it unassigns by appointing to ship 0, so the callback receives
        // _oldCid.
        _btnTakeOff.onClick.SetListener(() =>
        {
            if (_cid == _oldCid && Singleton<CaptainInfo>.Instance.IsShipHasCaptain(_shipId))
            {
                var captain = Singleton<CaptainInfo>.Instance.ShipToCaptain[_shipId];
                Singleton<CaptainInfo>.Instance.AppointCaptain(captain, 0, false, () =>
                {
                    Close();
                    AudioManager.Instace.PlaySound(AudioType.SFX, 136);
                    if (_callback != null) _callback(_cid);
                });
            }
        });

        // Hands the ship id and current tag to _D_SelectCaptainType so the filter can be changed.
        _btnSearch.onClick.AddListener(() =>
        {
            DialogManager.Show<_D_SelectCaptainType>()
                .OnShowSelectCaptain(_shipId, _tag);
        });

        _btnCancel.onClick.AddListener(Close);
        _btnCancel2.onClick.AddListener(Close);
    }

    /// <summary>
    /// Looks up the ship's current captain, 0 if none, and treats it as the preselected captain.
    /// </summary>
    public void OnShow(int shipId, int tag = 0, Action<int> callback = null)
    {
        _oldCid = Singleton<CaptainInfo>.Instance.ShipToCaptain.ContainsKey(shipId) ? Singleton<CaptainInfo>.Instance.ShipToCaptain[shipId] : 0;
        OnShow(_oldCid, shipId, tag, callback);
    }
    
    /// <summary>
    /// Builds the grid from CaptainInfo's captains of the ship's type, filters by tag, sorts and
    /// sizes the scroll content.
    /// </summary>
    public void OnShow(int captainId, int shipId, int tag, Action<int> callback = null)
    {
        _oldCid = captainId;
        _shipId = shipId;
        _tag = tag;
        _callback = callback;
        
        var shipType = Cfg.Ship.GetShipType(_shipId);
        var captains = Singleton<CaptainInfo>.Instance.GetCaptainByType(shipType);
        var captainsToTag = Cfg.Captain.GetCaptainsByTag(tag);
        var captainsChoice = new List<P_Captain>();
        for (int i = 0; i < captains.Count; i++)
        {
            var captain = captains[i];
            // Tag 0 keeps every captain; otherwise a captain stays only if its id is in that tag's
            // captain list.
            if (tag == 0 || captainsToTag.Contains(captain.captain_id))
            {
                captainsChoice.Add(captain);
            }
        }
        // SortCaptains reads _oldCid, so _oldCid must be set before this sort.
        captainsChoice.Sort(SortCaptains);
        CheckTag(captainsChoice);
        _contentAll = _captainList.ScrollRect.content;
        _captainList.Clear();
        for (int i = 0; i < captainsChoice.Count; i++)
        {
            var captain = captainsChoice[i];
            var item = _captainList.AddItem<_SelectCaptainItem>();
            // Grid cell is derived from the index, three per row and 1-based: index 4 gives row 2,
            // column 2.
            item.Init(i / 3 + 1, i % 3 + 1);
            item.Refresh(captain.captain_id, _cid, 0, OnSelectCaptain);
        }
        // Rows are the ceiling of count over 3: 7 captains give 2 + 1 = 3 rows, so the content
        // height is 3 * 232 + 20 = 716.
        var lineNum = captainsChoice.Count / 3 + (captainsChoice.Count % 3 == 0 ? 0 : 1);
        _contentAll.sizeDelta = new Vector2(_contentAll.sizeDelta.x, SpacingY * lineNum + 20);
        // Jumps back to the top because the list was just rebuilt.
        _captainList.ScrollRect.verticalNormalizedPosition = 1;

        // With a tag active the search button always shows that tag's name and sprite; without
        // one, CheckTag decides whether it appears.
        if (_tag != 0)
        {
            _btnSearch.gameObject.SetActive(true);
            _txtType.text = Cfg.Captain.GetCaptainTagName(_tag);
            _imgType.sprite = SpriteConfig.GetTagSprite(_tag);
        }
        else
        {
            //单船，标签筛选+3+显示，刚进来要显示
            CheckTag(captainsChoice);
        }

        //一个时直接展示
        if (captainsChoice.Count == 1)
        {
            OnSelectCaptain(captainsChoice[0].captain_id);
        }
        // The previous captain is selected last, so _cid ends as _oldCid, possibly 0, and that
        // value drives the button states below.
        OnSelectCaptain(_oldCid);
        _btnOk.gameObject.SetActive(_cid != 0 && _cid != _oldCid);
        _btnTakeOff.gameObject.SetActive(_cid != 0 && _cid == _oldCid);
        _btnCancel2.gameObject.SetActive(_cid != 0);
        _btnCancel.gameObject.SetActive(_cid == 0);
        // The empty-list message names the ship type.
        _txtNoneCaptain.gameObject.SetActive(captainsChoice.Count <= 0);
        _txtNoneCaptain.text = captainsChoice.Count <= 0 ? string.Format(Lang.Get("暂无可选择的{0}舰长"), Cfg.Ship.GetShipTypeNameByType(shipType)) : "";
    }

    /// <summary>
    /// Shows the search button once at least three of tags 1 to 12 each match some captain in caps;
    /// a tag counts once however many captains carry it. Example: if only tags 2, 5 and 9 have
    /// members, count reaches 3 at tag 9 and the button appears with the current _tag's name and
    /// sprite; otherwise it stays hidden.
    /// </summary>
    private void CheckTag(List<P_Captain> caps)
    {
        _btnSearch.gameObject.SetActive(false);
        int count = 0;
        for (int i = 1; i <= 12; i++)
        {
            var caps2 = Cfg.Captain.GetCaptainsByTag(i);
            for (int j = 0; j < caps.Count; j++)
            {
                if (caps2.Contains(caps[j].captain_id))
                {
                    count++;
                    break;
                }
            }
            if (count >= 3)
            {
                _btnSearch.gameObject.SetActive(true);
                _txtType.text = Cfg.Captain.GetCaptainTagName(_tag);
                _imgType.sprite = SpriteConfig.GetTagSprite(_tag);
                break;
            }
        }
    }

    /// <summary>
    /// Handles item clicks and OnShow's selections: it stores the id, stops scroll inertia, sets
    /// the buttons (OK for a new choice, take-off for the existing captain, one cancel button
    /// depending on whether anything is chosen), refreshes the detail panel and tells every item
    /// the selected id.
    /// </summary>
    private void OnSelectCaptain(int selectId)
    {
        _cid = selectId;

        _captainList.ScrollRect.StopMovement();
        _btnOk.gameObject.SetActive(_cid != 0 && _cid != _oldCid);
        _btnTakeOff.gameObject.SetActive(_cid != 0 && _cid == _oldCid);
        _btnCancel2.gameObject.SetActive(_cid != 0);
        _btnCancel.gameObject.SetActive(_cid == 0);
        _selectCaptainDetail.Refresh(selectId);

        for (int i = 0; i < _captainList._listItems.Count; i++)
        {
            (_captainList._listItems[i] as _SelectCaptainItem).OnSelectCaptain(selectId);
        }
        // The no-selection hint appears only when nothing is highlighted and the ship had no
        // captain.
        _txtNoneSelectCaptain.gameObject.SetActive(_cid == 0 && _oldCid == 0);
    }

    /// <summary>
    /// List.Sort comparison: the original captain first, then higher qua, then higher captain_lv.
    /// Example: qua 3 lv 10 precedes qua 3 lv 5, which precedes qua 2 at any level.
    /// </summary>
    private int SortCaptains(P_Captain a, P_Captain b)
    {
        if (a.captain_id == _oldCid) return -1;
        if (b.captain_id == _oldCid) return 1;
        if (a.qua == b.qua)
        {
            return b.captain_lv - a.captain_lv;
        }
        return b.qua - a.qua;
    }

    /// <summary>
    /// Clears per-show state so a reopened dialog starts without the previous ship, selection or
    /// callback; _tag is left for the next OnShow to overwrite.
    /// </summary>
    protected override void OnClose()
    {
        _shipId = 0;
        _cid = 0;
        _oldCid = 0;
        _callback = null;
    }
}

/*
 * Shows the gilding materials the player owns that fit one ship equipment, with a banner for the
 * currently chosen one. Selection travels through the SelectGilding event. A row button broadcasts
 * its gilding id, or 0 to clear. The dialog stores it, rebuilds the UI and forwards it to the
 * callback given to OnShow. Every update rebuilds the list from the configured ids.
 */
#region using

using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

#endregion

public class _D_Top_SelectGildingMat : Dialog
{
    private Button _btnClose;
    private ListView _listView;
    private GameObject _objFreePage;
    private _SelectGildingItem _selectGilding;
    private GameObject _objNonSelect;

    private P_ShipEquip _equipInfo;
    /// <summary>
    /// 0 means nothing is chosen; UpdateUi then shows the UnEquip banner instead of the Equip row.
    /// </summary>
    private int _selectGId;

    private Action<int> _callbackAfterSelect;
    

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void InitRef()
    {
        _btnClose = transform.Find<Button>("Main/Bg/Close_Button");
        _listView = ListView.Create<_SelectGildingItem>(transform.Find("Main/Main/Scroll View"));
        _objFreePage = transform.Find<GameObject>("Main/Main/FreePage");
        _objNonSelect = transform.Find<GameObject>("Main/Main/Banner/UnEquip");
        
        // The banner row is not built by the list view, so its behaviour is added to an existing
        // object before OnCreate.
        _selectGilding = transform.Find("Main/Main/Banner/Equip").gameObject.AddBehaviour<_SelectGildingItem>();
        _selectGilding.OnCreate();
    }

    protected override void OnCreate()
    {
        // Runs for broadcasts from both the list rows and the banner row, so unselecting from the
        // banner also reaches the callback with 0.
        AddEvent<int>(EventCenter.Instance.SelectGilding, id =>
        {
            _selectGId = id;
            UpdateUi();
            _callbackAfterSelect?.Invoke(_selectGId);
        });

        _btnClose.onClick.AddListener(Close);
    }

    /// <summary>
    /// The defaults open the dialog with nothing chosen and no callback.
    /// </summary>
    public void OnShow(P_ShipEquip equipInfo, int selectGid = 0, Action<int> callback = null)
    {
        _equipInfo = equipInfo;
        _selectGId = selectGid;
        _callbackAfterSelect = callback;

        UpdateUi();
    }

    void UpdateUi()
    {
        if (_selectGId != 0)
        {
            _selectGilding.gameObject.SetActive(true);
            _objNonSelect.SetActive(false);
            _selectGilding.Refresh(_equipInfo, _selectGId);
        }
        else
        {
            _selectGilding.gameObject.SetActive(false);
            _objNonSelect.SetActive(true);
        }

        // The list is cleared and refilled each time, so rows never keep a stale selection.
        _listView.Clear();

        List<int> allGid = Cfg.Gilding.GetAllGildingIds();
        for (int i = 0; i < allGid.Count; i++)
        {
            var gilding = allGid[i];
            // Skips materials the bag holds none of.
            if (Singleton<BagInfo>.Instance.GetItemCount(gilding) == 0)
                continue;
            // Skips materials whose limit list lacks the equipment's e_id as an int.
            if (!Cfg.Gilding.GetMatData(gilding).ListLimitType.Contains((int)_equipInfo.e_id))
                continue;
            _listView.AddItem<_SelectGildingItem>().Refresh(_equipInfo, allGid[i]);
        }

        // The empty-state page appears only when both filters removed every id.
        _objFreePage.SetActive(_listView._listItems.Count == 0);
    }
}

/// <summary>
/// One row showing a gilding material's name, icon, quality colour, bag count and buff text for a
/// given equipment. It serves both as a list row and as the dialog's banner.
/// </summary>
public class _SelectGildingItem : ListItem
{
    private JDText _textName;
    private Image _icon;
    private Image _iconQua;
    private JDText _textInfo;
    private JDText _textSkill;
    private Button _btnSelect;
    private Button _btnUnSelect;
    private Button _btnTips;
    private JDText _textCount;

    private P_ShipEquip _equipInfo;
    private int _gildingId;

    public override void OnCreate()
    {
        _textName = transform.Find<JDText>("Name");
        _icon = transform.Find<Image>("Icon");
        _iconQua = transform.Find<Image>("Qua");
        _textInfo = transform.Find<JDText>("TextInfo");
        _textSkill = transform.Find<JDText>("TextSkill");
        // These lookups pass false and are used with null checks, so a layout may lack them; the
        // banner and list rows can differ in which buttons they have.
        _btnSelect = transform.Find<Button>("ButtonUp", false);
        _btnUnSelect = transform.Find<Button>("ButtonDown", false);
        _btnTips = transform.Find<Button>("ButtonTips");
        _textCount = transform.Find<JDText>("Text_Count", false);

        _btnSelect?.onClick.AddListener(() => { EventCenter.Instance.SelectGilding.Broadcast(_gildingId); });

        _btnUnSelect?.onClick.AddListener(() => { EventCenter.Instance.SelectGilding.Broadcast(0); });

        // The suit-effect tip uses this equipment to count how many pieces carry the gilding, and
        // shows that count's set description below the button.
        _btnTips.onClick.AddListener(() =>
        {
            DialogManager.Show<_D_Tips_HelpDesc>().OnShow(Lang.Get("套装效果"),
                Cfg.Gilding.GetSuitBuffDesc(_gildingId,
                    Singleton<GildingInfo>.Instance.GetGildingSuitEffectCountByGid(_gildingId, _equipInfo)),
                _btnTips.transform.position, Direction.Down, 350f, new Vector2(0, -100));
        });
    }

    public void Refresh(P_ShipEquip equipInfo, int gid)
    {
        _equipInfo = equipInfo;
        _gildingId = gid;

        var info = ItemForShow.Create(_gildingId, 1, -1);

        _textName.text = info.GetName();
        _icon.sprite = info.GetIcon();
        _iconQua.color = _ColorConfig.GetQuaColorHSV(info.GetQua());
        _textName.color = _ColorConfig.GetQuaColor(info.GetQua());
        // Skipped in layouts without a count text.
        if (_textCount != null)
        {
            _textCount.text = Lang.Get("x{0}", GLobal.NumFormat(
                Singleton<BagInfo>.Instance.GetItemCount(_gildingId)));
        }

        _textInfo.text = Cfg.Gilding.GetGildingBuffDesc(_gildingId, equipInfo);
        _textSkill.text = Lang.Get("套装效果");
    }
}

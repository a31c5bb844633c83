/*
 * Drives a tip panel for one item whose count follows the search-energy value. The constructor
 * wires both hide buttons and an energy listener. Show reads the current energy from player info,
 * marks the panel visible and redraws, while the listener redraws only when the panel is visible.
 * RefreshTime writes the recovery text, runs at most once per RefreshInterval unless forced, and
 * does nothing while hidden.
 */
using UnityEngine;
using UnityEngine.UI;

class _Tip_SpecialEng
{
    static readonly int _itemID = 40;
    const float RefreshInterval = 1.0f;

    ObjectGroup UI;
    public GameObject gameObject { get; private set; }
    Text _txtName;
    Text _txtDesc;
    Text _txtDesc2;
    Text _txtTime;
    P_Item _itemData = new P_Item();
    bool _isShow;
    /// <summary>
    /// Starting below zero makes the first unforced RefreshTime call pass, since Time.time is never
    /// negative.
    /// </summary>
    float _NextRefreshTime = -1f;

    public _Tip_SpecialEng(ObjectGroup ui)
    {
        UI = ui;
        gameObject = UI.gameObject;

        _txtName = UI.Get<Text>("_txtName");
        _txtDesc = UI.Get<Text>("_txtDesc");
        _txtDesc2 = UI.Get<Text>("_txtDesc2");
        _txtTime = UI.Get<Text>("_txtTime");

        UI.Get<Button>("_imgBg").onClick.AddListener(() => { Hide(); });
        // Clicks on the background image and on the panel root both close the panel.
        gameObject.GetComponent<Button>().onClick.AddListener(() => { Hide(); });

        gameObject.SetActive(false);
        _isShow = false;
        _itemData.id = _itemID;
        // The listener is never removed. While the panel is hidden it drops the value, which does
        // no harm because Show rereads the energy from player info.
        EventCenter.Instance.SearchEnergy.AddListener((int newEng) =>
        {
            if (_isShow)
            {
                _itemData.count = newEng;
                RefreshUI();
            }
        });
    }
    private void RefreshUI()
    {
        _txtName.text = Cfg.Item.GetItemName(_itemData.id);
        _txtDesc.text = _txtDesc2.text = string.Format(Lang.Get("击杀传奇海盗后，可在邮件消耗{0}获得奖励；"), Cfg.Item.GetItemName(40));
        _txtDesc2.text = string.Format(Lang.Get("{0}会自动回复至上限，也可使用道具补充"), Cfg.Item.GetItemName(40));
        RefreshTime(true);
    }

    public void RefreshTime(bool force)
    {
        if (_isShow == false)
            return;

        // Example: a refresh at Time.time 10.2 sets the next one to 11.2, so unforced calls until
        // then keep the old text.
        if (force || Time.time > _NextRefreshTime)
        {
            _NextRefreshTime = Time.time + RefreshInterval;

            var info = Uinfo.Instance.Player.Info;
            if (info.u_search_energy < info.max_u_search_energy)
            {
                _txtTime.text = string.Format(Lang.Get("{0}后恢复满值({1})"), WorldUtils.getLastTime_HM_Desc(info.se_finish_time), info.max_u_search_energy);
            }
            else
            {
                _txtTime.text = "<color=#00FF76>" + string.Format(Lang.Get("当前探索燃料已满({0})"), info.max_u_search_energy) + "</color>";
            }

        }
    }

    public void Show()
    {
        gameObject.SetActive(true);
        _isShow = true;

        _itemData.id = _itemID;
        _itemData.count = Uinfo.Instance.Player.Info.u_search_energy;
        RefreshUI();
    }
    public void Hide()
    {
        gameObject.SetActive(false);
        _isShow = false;
    }
}

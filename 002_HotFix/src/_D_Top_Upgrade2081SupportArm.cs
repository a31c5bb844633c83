/*
 * Lists the support arms of activity 2081 and shows the bag count of item 70040. OnShow fills
 * both; afterwards the list rebuilds on the support arm list update event and the count updates on
 * the player item event, and both refreshers return early while the dialog is hidden. Each list
 * item receives its id, that id's info and OnShowSkill as its click callback.
 */
using UnityEngine.UI;
public class _D_Top_Upgrade2081SupportArm : Dialog
{
    private Button _btnOk;
    private JDText _textBattleCrystal;
    private ListView _listView;
    private Button _btnHelpTips;

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void InitRef()
    {
        _btnOk = transform.Find<Button>("Main/BtnOk");
        _btnHelpTips = transform.Find<Button>("Main/_btnManual");
        _listView = ListView.Create<_Act2081SupportArmItem>(transform.Find("Main/Main/Scroll_root"));
        _textBattleCrystal = transform.Find<JDText>("Main/Icon/TextBattleCrystal");
    }

    protected override void OnCreate()
    {
        AddEvent(EventCenter.Instance.Act2081SupportArmListUpdate, RefreshList);
        // This listener is added through AddEvent, and the IsShowing check in the
        // handler keeps it from touching a hidden dialog.
        AddBufferedEvent(EventCenter.Instance.UpdatePlayerItem, UpdateBattleCrystal);
        _btnOk.onClick.AddListener(Close);
        _btnHelpTips.onClick.AddListener(() =>
        {
            DialogManager.Show<_D_Tips_HelpDesc>().OnShow(HelpType.Act2081, _btnHelpTips.transform.position, Direction.LeftDown, 350);
        });
    }

    public void OnShow()
    {
        UpdateBattleCrystal();
        RefreshList();
    }

    private void RefreshList()
    {
        if (!IsShowing)
            return;
        _listView.Clear();
        // The activity info is cast straight to ActInfo_2081; rows follow the config id list in
        // its order, each given whatever GetSupportArmInfo returns for its id.
        var actInfo = (ActInfo_2081)Singleton<ActivityManager>.Instance.GetActivityInfo(2081);
        var ids = Cfg.Activity2081.GetSupportArmIds();
        for (int i = 0; i < ids.Count; i++)
        {
            int id = ids[i];
            var item = _listView.AddItem<_Act2081SupportArmItem>();
            item.Refresh(id, actInfo.GetSupportArmInfo(id), OnShowSkill);
        }
    }

    private void UpdateBattleCrystal()
    {
        if (!IsShowing)
            return;
        _textBattleCrystal.text = GLobal.NumFormat(Singleton<BagInfo>.Instance.GetItemCount(70040));
    }

    private void OnShowSkill(int id)
    {
        // Info is fetched again at click time rather than taken from the item, and the skill tip
        // opens only when it is non-null.
        var info = ((ActInfo_2081)Singleton<ActivityManager>.Instance.GetActivityInfo(2081)).GetSupportArmInfo(id);
        if (info != null)
        {
            DialogManager.Show<_D_Top_CaptainSkillTip>().ShowSupportArmSkill(info);
        }
    }
}

/*
 * Lets the player pick one of four support arms for activity 2081. OnShow resets the choice and
 * shows a placeholder when no arm is unlocked. Otherwise it refreshes each slot with its id and
 * the select and skill-tip callbacks. Selecting a slot updates the highlight. OK sends the chosen
 * arm's sid to the activity and closes the dialog; Cancel only closes it.
 */
using UnityEngine;
using UnityEngine.UI;

public class _D_Top_Select2081SupportArm : Dialog
{
    private Button _btnCancel;
    private Button _btnOk;
    private _Act2081SelectSupportArmItem[] _items;
    private GameObject _objSkillList;
    private GameObject _objNoneSkill;
    private int _selectId;

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void InitRef()
    {
        // Four fixed slots; the slot at index i stands for support arm id i+1.
        _items = new []
        {
            new _Act2081SelectSupportArmItem(transform.Find("Main/Main/Scroll View2/Viewport/Content/01")),
            new _Act2081SelectSupportArmItem(transform.Find("Main/Main/Scroll View2/Viewport/Content/02")),
            new _Act2081SelectSupportArmItem(transform.Find("Main/Main/Scroll View2/Viewport/Content/03")),
            new _Act2081SelectSupportArmItem(transform.Find("Main/Main/Scroll View2/Viewport/Content/04")),
        };
        _btnOk = transform.Find<Button>("Main/Button/Viewport/Content/ButtonOk");
        _btnCancel = transform.Find<Button>("Main/Button/Viewport/Content/ButtonCancel");
        _objSkillList = transform.Find("Main/Main/Scroll View2").gameObject;
        _objNoneSkill = transform.Find("Main/Main/Obj_none").gameObject;
    }

    protected override void OnCreate()
    {
        _btnCancel.onClick.AddListener(Close);
        _btnOk.onClick.AddListener(() =>
        {
            var activity = (ActInfo_2081) Singleton<ActivityManager>.Instance.GetActivityInfo(2081);
            // A _selectId of 0 means nothing was picked, so OK only closes the dialog.
            if (_selectId != 0)
            {
                activity.SelectSupportArm(activity.GetSupportArmInfo(_selectId).sid);
            }
            Close();
        });
    }

    public void OnShow()
    {
        // Reset on every show, so a choice from an earlier opening is never submitted.
        _selectId = 0;
        var activity = (ActInfo_2081) Singleton<ActivityManager>.Instance.GetActivityInfo(2081);
        
        if (activity.GetUnlockSupportArmCount() <= 0)
        {
            _objNoneSkill.SetActive(true);
            _objSkillList.SetActive(false);
            return;
        }
        _objNoneSkill.SetActive(false);
        _objSkillList.SetActive(true);
        for (var i = 0; i < _items.Length; ++i)
        {
            var item = _items[i];
            var id = i + 1;
            item.Refresh(id, activity.GetSupportArmInfo(id), OnSelectSupportArm, OnShowSkill);
        }
    }

    void OnSelectSupportArm(int id)
    {
        _selectId = id;
        for (int i = 0; i < _items.Length; ++i)
        {
            var item = _items[i];
            // Only the item whose Id equals the new selection is highlighted; all others are
            // cleared.
            item.SetSelected(item.Id == _selectId);
        }
    }

    void OnShowSkill(int id)
    {
        var activity = (ActInfo_2081) Singleton<ActivityManager>.Instance.GetActivityInfo(2081);
        var info = activity.GetSupportArmInfo(id);
        // The skill tip opens only when the activity returns info for that id.
        if (info != null)
        {
            DialogManager.Show<_D_Top_CaptainSkillTip>().ShowSupportArmSkill(info);
        }
    }
}

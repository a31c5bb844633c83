/*
 * Dialog showing one captain group's name, attribute text and one detail row per group skill.
 * OnShow stores the group id so the CaptainGroupUpdate listener can look the group up again by id
 * and redraw while the dialog is showing. Every row receives that id for its unlock request, and
 * Close scrolls the list back to the top.
 */
using UnityEngine.UI;
using UnityEngine;

public class _D_CaptainGroupDetail : Dialog
{
    Text _tittleText;
    Text _tittleText2;
    Text _descText;
    Transform _rootView;
    ListView _listView;
    int _groupId;

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void InitRef()
    {
        _tittleText = transform.Find<JDText>("Main/Bg/Text_Title");
        _tittleText2 = transform.Find<JDText>("Main/TopInf/Title/Text");
        _descText = transform.Find<JDText>("Main/TopInf/TextDesc");
        _rootView = transform.Find("Main/ScrollRect");
    }

    protected override void OnCreate()
    {
        _listView = ListView.Create<CaptainGroupDetailItem>(_rootView);

        InitEvent();
    }

    void InitEvent()
    {
        EventCenter.Instance.CaptainGroupUpdate.AddListener(() =>
        {
            if (IsShowing == true)
            {
                // The group is read again from the current list by the stored id, not from the
                // object first passed to OnShow.
                var data = Singleton<CaptainGroupInfo>.Instance.CaptainGroupList.FindByGroupId(_groupId);
                OnShow(data);
            }
        });
    }

    public void OnShow(CaptainGroupItemData data)
    {
        _groupId = data.Id;
        _tittleText.text = data.Name;
        _tittleText2.text = Lang.Get("{0}属性", data.Name);
        _descText.text = data.AtrrDesc;
        _listView.Clear();
        // Each row gets data.Id, which its unlock button sends together with the row's skill type
        // and sum.
        for (int i = 0; i < data.skillList.Count; i++)
        {
            _listView.AddItem<CaptainGroupDetailItem>().Refresh(data.Id, data.skillList[i]);
        }
    }

    public override void Close()
    {
        base.Close();
        _listView.ScrollRect.verticalNormalizedPosition = 1; //  回到顶端 
    }
}

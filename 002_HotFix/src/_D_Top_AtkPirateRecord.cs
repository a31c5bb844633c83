/*
 * A popup listing pirate records. OnShow only empties the list. Reshow rebuilds it with one
 * _PirateRecordItem per entry in WorldCompassInfo.PirateRecords, in list order. Both close buttons
 * simply close the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class _D_Top_AtkPirateRecord : Dialog
{
    Button _btnClose;
    Button _btnBack;
    ListView _listRecord;

    public override bool IsFullScreen()
    {
        return false;
    }

    public override bool NeedBlurBackground()
    {
        return false;
    }

    protected override void InitRef()
    {
        _btnClose = transform.Find("Main_01/CloseBtn").GetComponent<Button>();
        _btnBack = transform.Find("Main_01/BtnBack").GetComponent<Button>();
        _listRecord = ListView.Create<_PirateRecordItem>(transform.Find("Main_01/Scroll View"));
    }

    protected override void OnCreate()
    {
        _btnClose.onClick.AddListener(Close);
        _btnBack.onClick.AddListener(Close);
    }

    public void OnShow()
    {
        // The rows are filled later by Reshow, not here.
        _listRecord.Clear();
    }

    public override void Reshow()
    {
        _listRecord.Clear();
        var records = Singleton<WorldCompassInfo>.Instance.PirateRecords;
        for (int i = 0; i < records.Count; i++)
        {
            _listRecord.AddItem<_PirateRecordItem>().Refresh(records[i]);
        }
    }
}

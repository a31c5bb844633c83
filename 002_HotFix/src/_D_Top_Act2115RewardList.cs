/*
 * Lists every pool item of the activity in one scroll view while the activity is running; both the
 * close button and the mask close the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class _D_Top_Act2115RewardList : Dialog
{
    private GameObject _objNormalTitle;
    private ListView _listView;
    private Button _btnClose;
    private Button _btnClose2;

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void InitRef()
    {
        _listView = ListView.Create<_Act2115DrawRewardItem>(transform.Find("Main/Scroll View"));
        _btnClose = transform.Find<Button>("Main/CloseBtn");
        _btnClose2 = transform.Find<Button>("Mask");
    }

    protected override void OnCreate()
    {
        _btnClose.onClick.AddListener(Close);
        _btnClose2.onClick.AddListener(Close);
    }

    public void OnShow(int round)
    {
        var actInfo = ActInfo_2115.Instance;
        // Returns before clearing, so the list keeps its earlier rows when the activity is over or
        // missing.
        if (actInfo == null || !actInfo.IsDuration())
        {
            return;
        }
        _listView.Clear();
        var allData = Cfg.Activity2115.GetPoolItems();
        for (int i = 0; i < allData.Count; i++)
        {
            cfg_act_2115_pool data = allData[i];
            _listView.AddItem<_Act2115DrawRewardItem>().Refresh(data);
        }
    }
}

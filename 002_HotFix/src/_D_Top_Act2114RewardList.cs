/*
 * Lists a draw round's pool items in two sections. Entries flagged isBest go to the top list with
 * its title, and all others go to the normal list. The top section starts hidden and appears only
 * when the round has at least one best entry.
 */
using UnityEngine;
using UnityEngine.UI;

public class _D_Top_Act2114RewardList : Dialog
{
    private GameObject _objBestTitle;
    private ListView _listViewBest;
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
        _objBestTitle = transform.Find<GameObject>("Main/ScrollView_Main/Viewport/Content/Title1");
        _listViewBest = ListView.Create<_Act2114DrawRewardItem>(transform.Find("Main/ScrollView_Main/Viewport/Content/Scroll View1"));
        _objNormalTitle = transform.Find<GameObject>("Main/ScrollView_Main/Viewport/Content/Title2");
        _listView = ListView.Create<_Act2114DrawRewardItem>(transform.Find("Main/ScrollView_Main/Viewport/Content/Scroll View2"));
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
        var actInfo = ActInfo_2114.Instance;
        // Returns before clearing, so a missing or inactive activity leaves the rows from the
        // previous call in place.
        if (actInfo == null || !actInfo.IsDuration())
        {
            return;
        }
        _listViewBest.Clear();
        _listView.Clear();
        // Hidden here and shown again by the loop, so a round with no best entries shows no empty
        // section.
        _objBestTitle.SetActive(false);
        _listViewBest.ScrollRect.gameObject.SetActive(false);

        // The items come from the activity's pool_get_detail for the given round.
        var allData = Cfg.Activity2114.GetPoolItems(actInfo.ActInfo.pool_get_detail, round);
        for (int i = 0; i < allData.Count; i++)
        {
            cfg_act_2114_pool data = allData[i];
            if (data.isBest)
            {
                _objBestTitle.SetActive(true);
                _listViewBest.ScrollRect.gameObject.SetActive(true);
                _listViewBest.AddItem<_Act2114DrawRewardItem>().Refresh(data);
            }
            else
            {
                _listView.AddItem<_Act2114DrawRewardItem>().Refresh(data);
            }
        }
    }
}

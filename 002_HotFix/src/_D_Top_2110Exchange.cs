/*
 * A dialog that lists every shop row of the activity as an exchange cell and shows the owned count
 * of item 70039. RefreshExchangeList runs from OnShow and on each activity update event, but does
 * nothing while the dialog is hidden. It clears the list before rebuilding it, so rows are not
 * duplicated.
 */
using UnityEngine.UI;
using UnityEngine.Events;
/// <summary>
/// 地月双子奖池
/// </summary>
public class _D_Top_2110Exchange : Dialog
{
	public override bool IsFullScreen()
	{
		return false;
	}

	private JDText _textDissipatedEnergy; // 星核数量
	private Button _btnClose;
    private ListView _listView;
	
    protected override void InitRef()
    {
        _textDissipatedEnergy = transform.Find<JDText>("Main/Icon/TextCount");
        _btnClose = transform.Find<Button>("Main/CloseBtn");
        _listView = ListView.Create<_Act2110ExchangeItem>(transform.Find("Main/Scroll View"));
    }
    protected override void OnCreate()
    {
        AddEvent(EventCenter.Instance.Update2110ActInfo, RefreshExchangeList);

        _btnClose.onClick.AddListener(Close);
    }

    public void OnShow()
    {
        RefreshExchangeList();
    }

    private void RefreshDispatedEnergy()
    {
        _textDissipatedEnergy.text = Lang.Get("拥有数量：{0}",Singleton<BagInfo>.Instance.GetItemCount(70039));
	}

    private void RefreshExchangeList()
    {
        if (!IsShowing)
            return;
        RefreshDispatedEnergy();
        // The list is cleared before the activity check. A missing activity therefore leaves the
        // list empty, while the owned count still updates.
        _listView.Clear();
        var actInfo = ActInfo_2110.Instance;
        if (actInfo == null)
            return;
        var list = Cfg.Activity2110.GetShopDataList();
        for (int i = 0; i < list.Count; i++)
        {
            var item = _listView.AddItem<_Act2110ExchangeItem>();
            item.Refresh(list[i]);
        }
    }
}

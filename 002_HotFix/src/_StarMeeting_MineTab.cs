/*
 * Mine tab of the star meeting dialog: lists special fleet slots and shows a tip that depends on
 * the map step. Slots without ship info show as locked, slots with a ship show it, and slots whose
 * ship_id is 0 show as free. An explore ship status event rebuilds the list, but only while the
 * star meeting dialog is shown.
 */
using UnityEngine.UI;

public class _StarMeeting_MineTab : TabViewBase
{
	private Text _textTitleTip;
	private ListView _listShip;

	public override void OnCreate()
	{
		base.OnCreate();
		_textTitleTip = transform.Find<Text>("Text/Text");
		_listShip = ListView.Create<_MineFleetItem>(transform.Find("Scroll View"));
		EventCenter.Instance.RefreshExploreShipStatus.AddListener(() =>
		                                                          {
		                                                          	if (DialogManager.IsDialogShown<_D_StarMeeting>())
		                                                          		RefreshList();
		                                                          });
	}

	public override void OnShow()
	{
		// Map steps below 50 show the tip about entering the star domain. Other steps show the
		// fleet duties tip.
		if (WorldUtils.Inst.GetMapStep() < 50)
		{
			_textTitleTip.text = Lang.Get("进入星域才可占领资源矿");
		}
		else
		{
			_textTitleTip.text = Lang.Get("特勤舰队战舰可前往占领资源矿、修复星球、回收伤兵、参加探查任务");
		}

		RefreshList();
	}

	private void RefreshList()
	{
		_listShip.Clear();
		var count = Singleton<ExploreShipsInfo>.Instance.MaxExploreSlotCount;
		for (int i = 0; i < count; i++)
		{
			// Slot ids start at 1, so MaxExploreSlotCount 3 gives slots 1, 2 and 3.
			var slotId = i + 1;
			var shipInfo = Singleton<ExploreShipsInfo>.Instance.GetSlotShip(slotId);
			if (shipInfo == null)
			{
				_listShip.AddItem<_MineFleetItem>().RefreshLock(slotId);
			}
			else if (shipInfo.ship_id != 0)
			{
				_listShip.AddItem<_MineFleetItem>().Refresh(shipInfo);
			}
			else
			{
				_listShip.AddItem<_MineFleetItem>().RefreshFree(shipInfo);
			}
		}
	}
}

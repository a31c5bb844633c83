
/*
 * A reward-preview row: a title naming a spawn, and a nested list of item icons parsed from a
 * reward string.
 */
using UnityEngine.UI;
using UnityEngine;

public class _Act2089MissionReward : ListItem
{
	ListView _listViewReward;
	Text _textTitle;

	public override void OnCreate()
	{
		_textTitle = transform.Find<Text>("TextTitle");
		_listViewReward = ListView.Create<_Act2089MissionRewardItem>(transform.Find("Scroll View"));
	}

	public void Refresh(int maxLv, string rewardStr)
	{
		_textTitle.text = Lang.Get("成功讨伐一次本国阵型范围内的{0}", Cfg.Activity2089.GetSpawnName(maxLv));
		P_Item[] items = GlobalUtils.ParseItem(rewardStr);
		// Clearing first keeps a reused row from piling the new items on top of the old ones.
		_listViewReward.Clear();
		for (int i = 0; i < items.Length; i++)
		{
			_listViewReward.AddItem<_Act2089MissionRewardItem>().Refresh(items[i]);
		}
		
	}
}

/*
 * Keeps the three wreckage entries in Infos, each in slot obj_id - 1, and answers queries about
 * them. Refresh, RequestReform and BuyWreckage each send an RPC and merge the returned entries
 * through UpdateWithInfo. That merge leaves slots not in the reply as they were, fills empty slots
 * with zeroed entries and broadcasts UpdateWreckage. The query methods expect the merge to have
 * run at least once, since every slot starts null.
 */
using System;

public class WreckageInfo : Singleton<WreckageInfo>
{
	public void Refresh(Action callback)
	{
		Rpc.Send<P_WreckageInfo[]>("getWreckageObjInfo", null, delegate(P_WreckageInfo[] data)
		{
			this.UpdateWithInfo(data);
			if (callback != null)
			{
				callback();
			}
		}, null, true, false, 0);
	}

	private void UpdateWithInfo(P_WreckageInfo[] data)
	{
		JDDebug.Dump(data, "");
		for (int i = 0; i < data.Length; i++)
		{
			int obj_id = data[i].obj_id;
			// An obj_id outside 1 to 3 throws IndexOutOfRangeException.
			this.Infos[obj_id - 1] = data[i];
		}
		for (int j = 0; j < this.Infos.Length; j++)
		{
			if (this.Infos[j] == null)
			{
				this.Infos[j] = new P_WreckageInfo
				{
					obj_id = j + 1
				};
			}
		}
		EventCenter.Instance.UpdateWreckage.Broadcast();
	}

	public bool IsVisible(int id)
	{
		return this.GetTotolCount(id) >= 20;
	}

	public int GetTotolCount(int id)
	{
		int totalCount = 0;
		// Only id 3 reaches the loop, which then adds just Infos[2].wreckage_count. Any other id
		// gives 0, so IsVisible needs a count of at least 20 in that slot.
		if (id < 3)
		{
			return 0;
		}
		for (int i = id - 1; i < 3; i++)
		{
			totalCount += this.Infos[i].wreckage_count;
		}
		return totalCount;
	}

	public bool IsEnough(int id)
	{
		return this.GetTotolCount(id) >= Cfg.Wreckage.GetCostWreckage(id);
	}

	public bool IsReformed(int id)
	{
		return this.Infos[id - 1].stage == 2;
	}

	public bool IsMoonOpen()
	{
		for (int i = 0; i < this.Infos.Length; i++)
		{
			if (this.Infos[i].stage == 2)
			{
				return true;
			}
		}
		return false;
	}

	public void RequestReform(int id, Action callback)
	{
		Rpc.SendWithTouchBlocking<P_WreckageReform>("reformWreckageObj", Json.ToJsonString(new object[]
		{
			id
		}), delegate(P_WreckageReform data)
		{
			MessageManager.Show(Lang.Get("残骸成功改造"), new object[0]);
			this.UpdateWithInfo(data.wreckage_info);
			Singleton<MissionInfo>.Instance.RefreshUnlockChapter(data.current_chapter, false);
			EventCenter.Instance.WreckageReform.Broadcast();
			if (callback != null)
			{
				callback();
			}
		}, null);
	}

	public void BuyWreckage(int count, Action callback)
	{
		Rpc.SendWithTouchBlocking<P_WreckageData>("buyWreckage", Json.ToJsonString(new object[]
		{
			count
		}), delegate(P_WreckageData data)
		{
			this.UpdateWithInfo(data.wreckage_info);
			Uinfo.Instance.AddItem(data.cost_item, false, false);
			MessageManager.Show(string.Format(Lang.Get("残骸成功购买{0}个"), count), new object[0]);
			if (callback != null)
			{
				callback();
			}
		}, null);
	}

	public readonly P_WreckageInfo[] Infos = new P_WreckageInfo[3];
}

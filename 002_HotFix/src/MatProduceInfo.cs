/*
 * Material workshop production team. It sends workshop requests over Rpc (produce, prepare,
 * re-produce, harvest) and applies the replies through inherited handlers such as OnProduceStart,
 * OnPreProduce and OnHarvest. AddProduceTeam and AddPreProduceTeam are the entry points for
 * starting work. They first check that a drawing was chosen and that the bag holds the materials
 * the config lists for the team type, showing a prompt and stopping if not. Otherwise they pick
 * the plain or reset request according to WorkshopProduceType.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class MatProduceInfo : ProduceTeamInfo
{
    public const int ResetLevelLimit = 3;

    public MatProduceInfo(int buildingPos) : base(buildingPos)
    {
    }

    /// <summary>
    /// The cap on purchased teams for this workshop is fixed at five, not read from config.
    /// </summary>
    public override int MaxIncreasedTeamNum
    {
        get { return 5; }
    }

    public override int GetIncreaseTeamPrice()
    {
        // The price grows linearly with the teams already bought: with AddedProduceListNum at 2,
        // the next team costs 200 * 3 = 600.
        return 200*(AddedProduceListNum + 1);
    }

    public override ProduceType Type
    {
        get { return ProduceType.Mat; }
    }

    public override void Harvest(int id, int buildingPos, Action<P_Item[]> callback)
    {
        // Sends the team id and building position. On reply, each parsed item is added to the
        // local bag, then the team state is re-fetched with Refresh. OnHarvest runs only after
        // that refresh completes, so the callback sees the updated team list.
        Rpc.SendWithTouchBlocking<P_Harvest>("gainMaterial", Json.ToJsonString(new object[] {id, buildingPos}), data =>
        {
            P_Item[] items = GlobalUtils.ParseItem(data.get_items);
            MessageManager.ShowRewards(data.get_items);
            for (int i = 0; i < items.Length; i++)
            {
                P_Item item = items[i];
                Uinfo.Instance.AddItem(item.id, item.count, false);
            }
            Refresh(() => OnHarvest(id, items, callback));
        });
    }

    public override void HarvestWithAction(int id, Action callback)
    {
        // Handles rewards the same way as Harvest, but sends only the team id and calls OnHarvest
        // at once, without re-fetching the team state first.
        Rpc.SendWithTouchBlocking<P_Harvest>("gainMaterial", Json.ToJsonString(new object[] { id }), data =>
        {
            P_Item[] items = GlobalUtils.ParseItem(data.get_items);
            MessageManager.ShowRewards(data.get_items);
            for (int i = 0; i < items.Length; i++)
            {
                P_Item item = items[i];
                Uinfo.Instance.AddItem(item.id, item.count, false);
            }
            OnHarvest(id, items, callback);
        });
    }

    /// <summary>
    /// These three overrides supply the Rpc function names used for the speed-up, team purchase and
    /// refresh requests.
    /// </summary>
    protected override string GetSpeedupFunctionName()
    {
        return "materialProFinishNow";
    }

    protected override string GetIncreaseTeamFunctionName()
    {
        return "promoteWorkShopTeamByGold";
    }

    protected override string GetRefreshFunctionName()
    {
        return "getWorkShopInfo";
    }

    public void Produce(int graphId, int qua, Action callback)
    {
        // Starts production immediately. Unlike the other three requests it sends no team id. The
        // reply goes to OnProduceStart, the same handler ResetProduce uses.
        Rpc.SendWithTouchBlocking<P_ProduceResult>("produceMaterial", Json.ToJsonString(new object[] {graphId, qua}),
            data => { OnProduceStart(data, callback); });
    }

    public void PreProduce(int graphId, int qua, int teamId, Action callback)
    {
        // Queues production on a specific team. The reply is handled by OnPreProduce, which
        // ResetPreProduce shares.
        Rpc.SendWithTouchBlocking<P_ProduceResult>("prepareToProduce", Json.ToJsonString(new object[] { graphId, qua, teamId }),
            data => { OnPreProduce(data, callback); });
    }

    public void ResetProduce(int graphId, int qua, int teamId, Action callback)
    {
        Rpc.SendWithTouchBlocking<P_ProduceResult>("reproduceMaterial", Json.ToJsonString(new object[] { graphId, qua, teamId }),
            data => { OnProduceStart(data, callback); });
    }

    public void ResetPreProduce(int graphId, int qua, int teamId, Action callback)
    {
        Rpc.SendWithTouchBlocking<P_ProduceResult>("reprereToProduce", Json.ToJsonString(new object[] { graphId, qua, teamId }),
            data => { OnPreProduce(data, callback); });
    }

    protected override int GetFreeAddedTeamNum()
    {
        // Each building level grants one free extra team once the building is unlocked; a locked
        // building grants none.
        if (!Uinfo.Instance.Building.IsBuildingUnlock(BuildingPos))
            return 0;

        return Uinfo.Instance.Building.GetBuildingLv(BuildingPos);
    }

    public int GetNonBusyTeamNum()
    {
        // Before deferring to the base count, checks the materials listed by the config entry for
        // key 3. If the bag is short of any one of them, the method reports zero free teams.
        int teamType = 3;
        P_Item[] needMat = GlobalUtils.ParseItem(Cfg.Mat.GetData(teamType).product_need);
        foreach (P_Item p_Item in needMat)
        {
            if (Uinfo.Instance.Bag.GetItemCount(p_Item.id) < p_Item.count)
                return 0;
        }

        return base.GetNonBusyTeamNum();
    }

    public void AddProduceTeam(P_ItemInBag graph, int teamType, int teamId, WorkshopProduceType type, Action callback)
    {
        if (graph == null)
        {
            // No drawing was chosen. Looks up the drawing quality for this team type and offers to
            // open the quick-get dialog for the first drawing of that quality. GetDrawByQua
            // returns -1 when the config lists none.
            int qua = Cfg.Mat.GetGraphQua(teamType);
            int drawId = GetDrawByQua(qua);
            _AlertYesNo simpleMsgBox = Alert.YesNo(Lang.Get("图纸不足，是否前往获取"));
            simpleMsgBox.SetYesCallback(delegate()
            {
                DialogManager.Show<_D_QuickGetProp>().OnShowDrawing(drawId, 1);
                simpleMsgBox.Close();
            });
            simpleMsgBox.SetNoCallback(delegate()
            {
                simpleMsgBox.Close();
            });
            return;
        }

        P_Item[] needMat = GlobalUtils.ParseItem(Cfg.Mat.GetData(teamType).product_need);

        // A drawing with Id 0 is checked only against the first required material. Any other
        // drawing must pass both the first entry (Crystal prompt) and the second (Metal prompt),
        // so product_need must then list at least two items.
        if (graph.Id == 0)
        {
            if (needMat[0].count > Uinfo.Instance.Bag.GetItemCount(needMat[0].id))
            {
                Alert.Ok(Lang.Get("{0}数量不足，可通过国家任务或团结商店获取", Cfg.Item.GetItemName(70091)));
                return;
            }
        }
        else
        {
            if (needMat[0].count > Uinfo.Instance.Bag.GetItemCount(needMat[0].id))
            {
                DialogManager.Show<_D_JumpConfirm>().DoRes(ResType.Crystal, needMat[0].count);
                return;
            }

            if (needMat[1].count > Uinfo.Instance.Bag.GetItemCount(needMat[1].id))
            {
                DialogManager.Show<_D_JumpConfirm>().DoRes(ResType.Metal, needMat[1].count);
                return;
            }
        }

        // Materials are sufficient. ResetProduce sends the team id and Produce does not, and in
        // both teamType is sent as the second argument. Both play the same UI sound before
        // invoking the optional callback.
        if (WorkshopProduceType.ResetProduce == type)
        {
            ResetProduce(graph.itemid, teamType, teamId, delegate()
            {
                Game.Instance.AudioManager.PlaySound(AudioType.UI, 12, 1f, 0, 0, 1, true);
                if (callback != null)
                    callback();
            });

            return;
        }

        Produce(graph.itemid, teamType, delegate()
        {
            Game.Instance.AudioManager.PlaySound(AudioType.UI, 12, 1f, 0, 0, 1, true);
            if (callback != null)
                callback();
        });
    }

    /// <summary>
    /// Runs the same drawing and material checks as AddProduceTeam, but routes to the prepare
    /// requests, and both of those carry the team id.
    /// </summary>
    public void AddPreProduceTeam(P_ItemInBag graph, int teamType, int teamid, WorkshopProduceType type, Action callback)
    {
        if (graph == null)
        {
            int qua = Cfg.Mat.GetGraphQua(teamType);
            int drawId = GetDrawByQua(qua);
            _AlertYesNo simpleMsgBox = Alert.YesNo(Lang.Get("图纸不足，是否前往获取"));
            simpleMsgBox.SetYesCallback(delegate()
            {
                DialogManager.Show<_D_QuickGetProp>().OnShowDrawing(drawId, 1);
                simpleMsgBox.Close();
            });
            simpleMsgBox.SetNoCallback(delegate()
            {
                simpleMsgBox.Close();
            });
            return;
        }

        P_Item[] needMat = GlobalUtils.ParseItem(Cfg.Mat.GetData(teamType).product_need);

        if (graph.Id == 0)
        {
            if (needMat[0].count > Uinfo.Instance.Bag.GetItemCount(needMat[0].id))
            {
                Alert.Ok(Lang.Get("{0}数量不足，可通过国家任务或团结商店获取", Cfg.Item.GetItemName(70091)));
                return;
            }
        }
        else
        {
            if (needMat[0].count > Uinfo.Instance.Bag.GetItemCount(needMat[0].id))
            {
                DialogManager.Show<_D_JumpConfirm>().DoRes(ResType.Crystal, needMat[0].count);
                return;
            }

            if (needMat[1].count > Uinfo.Instance.Bag.GetItemCount(needMat[1].id))
            {
                DialogManager.Show<_D_JumpConfirm>().DoRes(ResType.Metal, needMat[1].count);
                return;
            }
        }

        if (type == WorkshopProduceType.ResetPreProduce)
        {
            ResetPreProduce(graph.itemid, teamType, teamid, delegate()
            {
                Game.Instance.AudioManager.PlaySound(AudioType.UI, 12, 1f, 0, 0, 1, true);
                if (callback != null)
                    callback();
            });

            return;
        }

        PreProduce(graph.itemid, teamType, teamid, delegate ()
        {
            Game.Instance.AudioManager.PlaySound(AudioType.UI, 12, 1f, 0, 0, 1, true);
            if (callback != null)
                callback();
        });
    }

    /// <summary>
    /// 获取指定品质图纸总数
    /// </summary>
    public long GetGraphQuaCount(int qua)
    {
        // Sums the bag counts over every drawing id the config lists for the quality; an empty
        // list gives 0.
        List<int> quaDrawList = Cfg.Item.GetDrawingByQua(qua);
        long drawCount = 0;
        foreach (int draw in quaDrawList)
        {
            drawCount += Uinfo.Instance.Bag.GetItemCount(draw);
        }
        return drawCount;
    }

    /// <summary>
    /// 获取指定品质图纸列表，这里默认值只取第一个图纸id。。。
    /// </summary>
    public int GetDrawByQua(int qua)
    {
        // Returns the first drawing id of the quality, or -1 when that quality has no drawings.
        List<int> quaDrawList = Cfg.Item.GetDrawingByQua(qua);
        if (quaDrawList.Count < 1)
        {
            return -1;
        }
        return quaDrawList[0];
    }
}

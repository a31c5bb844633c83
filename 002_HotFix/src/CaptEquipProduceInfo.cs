/*
 * Runs the commander-equipment production building on top of the shared team-production base.
 * Produce sends the build request, removes the consumed equipment locally and passes the server
 * result to OnProduceStart. Harvest asks the server for the finished piece, adds it to the
 * player's equipment, shows it as a reward and then calls OnHarvest for the first team. The status
 * queries read only Infos[0] as the single active slot, and with no entries they give false, -1 or
 * null.
 */
using System;

[Serializable]
public class CaptEquipProduceInfo : ProduceTeamInfo
{
    public CaptEquipProduceInfo(int buildingPos) : base(buildingPos)
    {
    }

    public override ProduceType Type => ProduceType.CaptEquip;


    public override void Refresh(Action callback)
    {
        // While function 13 is in the block list, no request is made and the callback runs at
        // once, so Infos keeps its old contents.
        if (GlobalUtils._blockFunction.Contains(13))
        {
            callback();
            return;
        }
        base.Refresh(callback);
    }

    public override void Harvest(int pid, int buildingPos, Action<P_Item[]> callback = null)
    {
        Rpc.SendWithTouchBlocking<P_CaptEquip>("gainCommanderEquipment", null, (data) =>
        {
            Uinfo.Instance.CaptEquip.AddCaptEquip(data);
            MessageManager.ShowRewards(400 + "|" + data.id);
            OnHarvest(GetMakingTeam().id, null, callback);
        });
    }

    public override void HarvestWithAction(int id, Action callback)
    {
    }

    protected override string GetSpeedupFunctionName()
    {
        return "cdrEquipBuildFinishNow";
    }

    protected override string GetIncreaseTeamFunctionName()
    {
        return "promoteCdrEquipTeamByGold";
    }

    protected override string GetRefreshFunctionName()
    {
        return "getCdrEquipmentOnBuilding";
    }

    public void Produce(int eid, P_CaptEquip equip, Action callback = null)
    {
        Rpc.SendWithTouchBlocking<P_ProduceResult>("buildCommanderEquip", Json.ToJsonString(eid), (data) =>
        {
            if (equip != null)
                Uinfo.Instance.CaptEquip.ReduceCaptEquip(equip);

            OnProduceStart(data, callback);
        });
    }

    public bool IsNotFree()
    {
        // Any nonzero state, busy or finished, counts as not free.
        return Infos.Count > 0 && Infos[0].used != 0;
    }

    public int GetMakingEid()
    {
        return Infos.Count > 0 ? Infos[0].pid : -1;
    }

    public bool IsMakingEid(int eid)
    {
        return IsNotFree() && GetMakingEid() == eid;
    }

    public bool IsMakingHigherEid(int eid)
    {
        return IsNotFree() && Cfg.CaptEquip.IsHighQuaEquip(eid, GetMakingEid());
    }

    public P_ProduceItem GetMakingTeam()
    {
        return Infos.Count > 0 ? Infos[0] : null;
    }

    public bool IsMaking()
    {
        return Infos.Count > 0 && Infos[0].used == ProduceState.Busy;
    }

    public bool IsFinished()
    {
        return Infos.Count > 0 && Infos[0].used == ProduceState.Finish;
    }

    protected override int GetFreeAddedTeamNum()
    {
        return !Uinfo.Instance.Building.IsBuildingUnlock(BuildingPos) ? 0 : 1;
    }
}

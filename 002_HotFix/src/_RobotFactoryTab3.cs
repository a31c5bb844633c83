/*
 * Adds soldier capacity text to a production tab for a robot factory: current soldiers, the
 * capacity limit and the split of production queues. OnCreate finds the texts and registers event
 * listeners. OnShow centers on the building and shows the add-team button by building level. Team
 * increases, harvests, cancels, soldier updates and finished construction at a robot factory all
 * lead to RefreshSoldierNum.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 机器人生产顶层界面
/// </summary>
public class _RobotFactoryTab3 : ProduceTab
{
    [Tooltip("当前士兵数量")]
    Text _texRobotNum;

    [Tooltip("当前兵营容量上限")]
    Text _texRobotSum;

    [Tooltip("扩建队列")]
    Text _textExtend;

    private Button _btnToShop;
    public Transform _endPos;

    public override void OnCreate()
    {
        base.OnCreate();
        _texRobotNum = transform.Find<Text>("Menu/List_01/Text_RobotNum");
        _texRobotSum = transform.Find<Text>("Menu/List_01/Text_RobotSum");
        _textExtend = transform.Find<Text>("Menu/List_01/Text_Extend");
        _endPos = transform.Find("Menu/List_01/endPos");
        InitListener();
    }

    public override void OnShow(int buildingPos, bool isCancel = false)
    {
        base.OnShow(buildingPos, isCancel);
        MoveToCenter(buildingPos, isCancel);
        int lv = Singleton<BuildingInfo>.Instance.GetBuildingLv(buildingPos);
        // The add-team button is shown only while the config allows another production team at
        // this building level.
        _buttonIncreaseTeam.gameObject.SetActive(Cfg.RobotFactory.CanAddProduceTeam(lv));
        RefreshSoldierNum();
    }

    private void InitListener()
    {
        EventCenter.Instance.ConstructingFinish.AddListener((P_BuildingTeamInfo buildingInfo) =>
        {
            // Finished construction is ignored while the tab is hidden. A later OnShow recounts
            // anyway.
            if (!gameObject.activeInHierarchy)
            {
                return;
            }
            if(Cfg.Building.IsRobotFactory(buildingInfo.building_pos))
            {
                RefreshSoldierNum();
            }
            
        });
        EventCenter.Instance.UpdateSoldierNum.AddListener(RefreshSoldierNum);
        EventCenter.Instance.ConstructingFinish.AddListener(OnConstructingFinish);
    }
    public override void OnTeamIncreased()
    {
        base.OnTeamIncreased();
        RefreshSoldierNum();
    }

    protected override void OnHarvest(P_ProduceItem data)
    {
        base.OnHarvest(data);
        RefreshSoldierNum();
    }
    protected override void OnCancel(P_ProduceItem data)
    {
        base.OnCancel(data);
        RefreshSoldierNum();
    }

    private void RefreshSoldierNum()
    {
        // The current count comes from the soldier info for this building's position. The cap
        // comes from the buff-adjusted capacity of the producer, which is cast to
        // SoldierProduceInfo.
        int curNum = Singleton<SoldierInfo>.Instance.GetInfo(_buildingPos).soldier_count;
        int totalNum = Singleton<BuffInfo>.Instance.GetRealRobotCap((SoldierProduceInfo)_produce);
        _texRobotNum.text = string.Format(Lang.Get("本营现有兵力：{0}"), curNum);
        _texRobotSum.text = string.Format(Lang.Get("本营容量上限：{0}"), totalNum);
        // Red marks a count above the cap. A count equal to the cap keeps the normal color.
        _texRobotNum.color = curNum > totalNum ? Color.red : new Color(0.6f, 1f, 1f, 1f);
        // Shows base queues plus added queues. For example, 5 teams in total with 2 added reads
        // "3+2".
        _textExtend.text = string.Format(Lang.Get("扩建队列：{0}+{1}"), _produce.GetTotalTeamNum() - _produce.AddedProduceListNum, _produce.AddedProduceListNum);
    }

    private void OnConstructingFinish(P_BuildingTeamInfo info)
    {
        if (Cfg.Building.IsRobotFactory(info.building_pos))
        {
            RefreshSoldierNum();
        }
    }
}

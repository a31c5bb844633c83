/// <summary>
/// Captain skill types of cfg_captain_skill: 5 attribute skills carry buffs, 4 is the break-train
/// skill (BreakTrainSkillType), 3 counts as unlocked on sample cards; 1 and 2 chosen for the rest.
/// </summary>
public enum CaptainSkillType
{
    BattleSkill = 1,
    PassiveSkill = 2,
    TalentSkill = 3,
    PassiveSkill2 = 4,
    AttributeSkill = 5,
}

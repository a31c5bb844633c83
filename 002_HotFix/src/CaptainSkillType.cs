/// <summary>
/// cfg_captain_skill.type.
/// </summary>
public enum CaptainSkillType
{
    /// <summary>
    /// Values are matched against cfg_captain_skill.type, so renumbering a member changes which
    /// skill type it means.
    /// </summary>
    AttributeSkill = 1, //属性技
    TalentSkill = 2, //天赋技
    BattleSkill = 3, //战斗技
    PassiveSkill = 4, //被动技
    PassiveSkill2 = 5,
    Metal = 6,
}

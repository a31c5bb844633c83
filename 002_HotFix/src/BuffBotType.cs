/// <summary>
/// 机器人天赋: talent 1 is the resource robot, any other the tech robot (TalentInfo.SetTalentInfo).
/// </summary>
public enum BuffBotType
{
    ResRobot = 1,
    TechRobot = 2,
}

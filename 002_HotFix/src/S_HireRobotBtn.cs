/*
 * Highlights the hire button for a BuffBotType while the M_HireRobot mark accepts that type, using
 * the clickable effect tagged 1043, created once and destroyed on removal.
 */
using UnityEngine.UI;

/// <summary>
/// 雇佣机械师的按钮
/// </summary>
public struct S_HireRobotBtn : IExposedObj
{
    private Button _btn;
    private BuffBotType _type;

    public S_HireRobotBtn(Button btn, BuffBotType info)
    {
        _btn = btn;
        _type = info;
    }

    public bool Check()
    {
        // Same test as S_HireRobotEntry, so both can be highlighted together; only the tag
        // differs.
        M_HireRobot hireRobot = SingletonMark.TryGetMark<M_HireRobot>();
        if (hireRobot != null && hireRobot.CheckItem(_type))
        {
            return true;
        }
        return false;
    }

    public void AddEffect()
    {
        var effect = EffectManager.FindEffect<EffectDialogClickable>(_btn.transform, 1043);
        if (effect == null)
        {
            new EffectDialogClickable(_btn.transform, 1043);
        }
    }

    public void RemoveEffect()
    {
        var effect = EffectManager.FindEffect<EffectDialogClickable>(_btn.transform, 1043);
        effect?.DestroyEffect();
    }
}

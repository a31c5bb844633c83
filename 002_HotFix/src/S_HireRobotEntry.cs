/*
 * Highlights the M_HireRobot entry button while that mark accepts its BuffBotType; the clickable
 * effect tagged 1042 is created only if missing and destroyed when removed.
 */
using UnityEngine.UI;

public struct S_HireRobotEntry : IExposedObj
{
    private Button _btn;
    private BuffBotType _type;

    public S_HireRobotEntry(Button btn, BuffBotType type)
    {
        _btn = btn;
        _type = type;
    }
    
    public bool Check()
    {
        M_HireRobot hireRobot = SingletonMark.TryGetMark<M_HireRobot>();
        if (hireRobot != null && hireRobot.CheckItem(_type))
        {
            return true;
        }
        return false;
    }

    public void AddEffect()
    {
        var effect = EffectManager.FindEffect<EffectDialogClickable>(_btn.transform, 1042);
        if (effect == null)
        {
            new EffectDialogClickable(_btn.transform, 1042);
        }
    }

    public void RemoveEffect()
    {
        // Does nothing when no effect with this tag is on the button.
        var effect = EffectManager.FindEffect<EffectDialogClickable>(_btn.transform, 1042);
        effect?.DestroyEffect();
    }
}

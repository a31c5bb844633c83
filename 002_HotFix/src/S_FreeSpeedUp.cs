/*
 * Decides whether a speed-up button gets the guide bubble with tag 1052, and adds or destroys that
 * bubble. For Tech bars the M_TechSpeedUp mark alone decides; for Build bars the
 * M_UpgradeSameBuilding mark must list this position. Any other type, or a missing mark, gives
 * false.
 */
using UnityEngine.UI;

public struct S_FreeSpeedUp : IExposedObj
{
    private Button _btn;
    private int _pos;
    private ProgressBarType _type;

    public S_FreeSpeedUp(Button btn, ProgressBarType type, int pos)
    {
        _btn = btn;
        _pos = pos;
        _type = type;
    }

    public bool Check()
    {
        if (_type == ProgressBarType.Tech)
        {
            M_TechSpeedUp techSpeedUp = SingletonMark.TryGetMark<M_TechSpeedUp>();
            if (techSpeedUp != null)
                return true;
        }

        // A Tech bar with no mark falls through to here, fails the type test and returns false.
        if (_type == ProgressBarType.Build)
        {
            M_UpgradeSameBuilding building = SingletonMark.TryGetMark<M_UpgradeSameBuilding>();
            if (building != null && building.Poses.Contains(_pos))
                return true;
        }

        return false;
    }

    public void AddEffect()
    {
        var effect = EffectManager.FindEffect<EffectGuideSpeedUpBubble>(_btn.transform, 1052);
        if (effect == null)
        {
            new EffectGuideSpeedUpBubble(_btn.transform, 1052);
        }
    }

    public void RemoveEffect()
    {
        var effect = EffectManager.FindEffect<EffectGuideSpeedUpBubble>(_btn.transform, 1052);
        effect?.DestroyEffect();
    }
}

/*
 * Controls the speed-up bubble tagged 1054 on a progress bar button; only Build bars can qualify.
 */
using UnityEngine.UI;

public struct S_SpeedUpBubble : IExposedObj
{
    private Button _btn;
    private int _pos;
    private ProgressBarType _type;

    public S_SpeedUpBubble(Button btn, ProgressBarType type, int pos)
    {
        _btn = btn;
        _pos = pos;
        _type = type;
    }

    public bool Check()
    {
        if (_type != ProgressBarType.Build)
        {
            return false;
        }

        // If an M_SpeedUpBuilding mark exists, it alone decides: with BuildingPos 3 and _pos 5 the
        // result is false even when M_UpgradeSameBuilding lists 5. Only without it is the upgrade
        // mark's position list consulted.
        M_SpeedUpBuilding speed = SingletonMark.TryGetMark<M_SpeedUpBuilding>();
        if (speed != null)
        {
            return speed.BuildingPos == _pos;
        }

        M_UpgradeSameBuilding building = SingletonMark.TryGetMark<M_UpgradeSameBuilding>();
        return building != null && building.Poses.Contains(_pos);
    }

    public void AddEffect()
    {
        var effect = EffectManager.FindEffect<EffectGuideSpeedUpBubble>(_btn.transform, 1054);
        if (effect == null)
        {
            new EffectGuideSpeedUpBubble(_btn.transform, 1054);
        }
    }

    public void RemoveEffect()
    {
        var effect = EffectManager.FindEffect<EffectGuideSpeedUpBubble>(_btn.transform, 1054);
        // Destroyed, as the other guide bubbles are, so a later AddEffect creates a shown one.
        effect?.DestroyEffect();
    }
}

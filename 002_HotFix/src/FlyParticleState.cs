/*
 * Flies a particle from a source card to a target card's text. On entry the source card shows the
 * given device type, and the particle is spawned under the room, hidden, at that card's type
 * image; a 0.6 second move to the target's text position is set up with Pause(0.3f). Update shows
 * the particle on the first tick the tween is Playing, and OnLeave resets the source type to 0 and
 * destroys the particle.
 */
using UnityEngine;

public class FlyParticleState : MoveState
{
    private _FissionStationCardItem _itemFrom;
    private int                     _target;
    private int                     _fromId;
    private int                     _place;
    private int                     _actType;
    private GameObject              _aniGo;
    private bool                    _started;

    public FlyParticleState(int fromId, int target, int place, int actType)
    {
        _fromId  = fromId;
        _target  = target;
        _place   = place;
        _actType = actType;
    }

    public override void OnEnter()
    {
        base.OnEnter();
        var room = _D_FissionStation.Instance.Tab1;
        _itemFrom = room.FindItem(_fromId, _place);
        if (_itemFrom == null)
        {
            // No source card: end before anything is spawned, so OnLeave finds nothing to clean
            // up.
            _status = UpdateStatus.End;
            return;
        }
        _itemFrom.SetDeviceType(_actType);
        _aniGo = Object.Instantiate(JDResources.Load<GameObject>("pfb_fly_fission_particle"),room.transform);
        _aniGo.transform.localScale = Vector3.one;
        _aniGo.transform.position = _itemFrom.ImgType.transform.position;
        _aniGo.SetActive(false);
        
        // With no target card the step ends at once; OnLeave cleans up the particle.
        var itemTarget = room.FindItem(_target, _place);
        if (itemTarget == null)
        {
            _status = UpdateStatus.End;
            return;
        }
        var target2 = itemTarget.GetTextPos();
        Init(_aniGo.transform, target2, 0.6f).Pause(0.3f);
    }

    public override void Update()
    {
        if (!_started && _aniGo != null && _aniGo.activeSelf == false && _status == UpdateStatus.Playing)
        {
            _started = true;
            _aniGo.SetActive(true);
        }

        base.Update();
    }

    public override void OnLeave()
    {
        base.OnLeave();
        if (_itemFrom != null)
        {
            _itemFrom.SetDeviceType(0);
        }
        if (_aniGo != null)
        {
            Object.Destroy(_aniGo);
        }
    }
}

/*
 * Sends a ring trail effect from the target card to the room's _btnFreePos. On entry the card
 * shows the given type; the trail prefab gets an EffectOrderUtil and its children are moved to
 * layer 12. It then waits hidden at the card's type image while a 0.5 second move is set up with
 * Pause(0.3f). Update shows it on the first Playing tick; OnLeave destroys it and resets the card
 * type to 0.
 */
using UnityEngine;

public class MoveRingTrailState : MoveState
{
    private _FissionStationCardItem _itemTarget;
    private GameObject _aniGo;
    private bool _started;
    private int _targetId;
    private int _place;
    private int _actType;

    public MoveRingTrailState(int targetId, int place, int actType)
    {
        _targetId = targetId;
        _place    = place;
        _actType  = actType;
    }

    public override void OnEnter()
    {
        base.OnEnter();
        var room = _D_FissionStation.Instance.Tab1;
        _itemTarget = room.FindItem(_targetId, _place);
        if (_itemTarget == null)
        {
            // No card: end before spawning, so OnLeave has nothing to clean up.
            _status = UpdateStatus.End;
            return;
        }

        _itemTarget.SetDeviceType(_actType);

        _aniGo = Object.Instantiate(JDResources.Load<GameObject>("PFB_UI_ring_Trail"), room.transform);
        _aniGo.AddComponent<EffectOrderUtil>();
        _aniGo.SetLayerToChildren(12);
        var target = room._btnFreePos;
        _aniGo.transform.localScale = Vector3.one;
        _aniGo.transform.position   = _itemTarget.ImgType.transform.position;
        _aniGo.SetActive(false);

        Init(_aniGo.transform, target, 0.5f).Pause(0.3f);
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
        if (_aniGo != null)
        {
            Object.Destroy(_aniGo);
        }

        if (_itemTarget != null)
        {
            _itemTarget.SetDeviceType(0);
        }
    }
}

/*
 * Flies a coin effect from the target card to the room's coin end position and credits the coins
 * once the flight is over. On entry the card shows the given type, and the coin prefab is spawned
 * hidden at the card's type image with a 0.5 second move; Update shows it on the first Playing
 * tick. OnLeave destroys the coin, resets the card type to 0 and adds the value to the room's temp
 * coins.
 */
using UnityEngine;

public class GetCoinState : MoveState
{
    private _FissionStationCardItem _itemTarget;
    private GameObject              _aniGo;
    private int                     _type;
    private int                     _value;
    private bool                    _started;
    private int                     _targetId;
    private int                     _place;

    public GetCoinState(int targetId, int place, int type, int value)
    {
        _type     = type;
        _value    = value;
        _type     = type;
        _targetId = targetId;
        _place    = place;
    }

    public override void OnEnter()
    {
        base.OnEnter();
        var room = _D_FissionStation.Instance.Tab1;
        _itemTarget = room.FindItem(_targetId, _place);
        _itemTarget.SetDeviceType(_type);
        _aniGo = Object.Instantiate(JDResources.Load<GameObject>("pfb_space_coins"), room.transform);
        var target = room.GetCoinEndPos();
        _aniGo.transform.localScale = Vector3.one;
        _aniGo.transform.position = _itemTarget.ImgType.transform.position;
        _aniGo.SetActive(false);
        Init(_aniGo.transform, target, 0.5f);
    }

    public override void Update()
    {
        if (!_started && _aniGo.activeSelf == false && _status == UpdateStatus.Playing)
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
        // Credited in OnLeave, so the count rises when the flight ends rather than when it starts.
        _D_FissionStation.Instance.Tab1.AddTempCoin(_value);
    }
}

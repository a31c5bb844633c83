/*
 * Moves this ship along local Z from Constant.CoordStartZ at 50 units per second until it is 500
 * past the start, about ten seconds, then stops.
 */
using UnityEngine;
 
public class _SBG_fleetShip : MonoBehaviour
{
    private GameObject _ship;
    private float _startTs;
    private float _endTs;

    void Awake()
    {
        _startTs = 0;
        _endTs = 500f;
    }

    void Update()
    {
        var localPos = transform.localPosition;

        // 回头的时候不每帧修正坐标...会出问题
        if (_startTs < _endTs)
        {
            _startTs = _startTs + 50f * Time.deltaTime;
            localPos.z = Constant.CoordStartZ + _startTs;
            transform.localPosition = localPos;
        }
    }
}

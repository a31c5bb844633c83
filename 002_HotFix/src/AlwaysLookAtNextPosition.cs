using UnityEngine;

/// <summary>
/// Turns its object to face the way it moves: each frame it looks from the last position towards the new one.
/// </summary>
public class AlwaysLookAtNextPosition : MonoBehaviour
{
    Vector3 _lastPos;
    bool _hasLast;

    // Forgets the last position, so a moved-back object does not turn towards its old place.
    public void Reset()
    {
        _hasLast = false;
    }

    void LateUpdate()
    {
        Vector3 pos = transform.position;
        if (_hasLast && pos != _lastPos)
            transform.LookAt(pos + (pos - _lastPos));
        _lastPos = pos;
        _hasLast = true;
    }
}

/*
 * Spins a UI element around Z, with _rzSpeed in turns per second. Each Update adds elapsed seconds
 * × _rzSpeed × 360 degrees, so 0.001 gives 0.36 degrees per second, and it wraps the angle back
 * once it passes 360.
 */
using UnityEngine;

// rotate the object around it's rz
public class _GalaxyRotate : MonoBehaviour
{
    private RectTransform _rectTsm;

    [SerializeField]
    private float _rzSpeed; // 0.001f

    private float _lastFrameTime;
    private float _lastRz;

    void Start()
    {
        _rectTsm = GetComponent<RectTransform>();
        _lastRz = _rectTsm.rotation.z;
        _lastFrameTime = Time.time;
    }

    // Update is called once per frame
    void Update()
    {
        var now = Time.time;
        var dts = now - _lastFrameTime;
        _lastFrameTime = now;
        var rz = _rectTsm.rotation.eulerAngles.z + dts * _rzSpeed * 360f;
        if (rz > 360f)
        {
            rz -= 360f;
        }

        _rectTsm.rotation = Quaternion.Euler(0, 0, rz);
    }
}

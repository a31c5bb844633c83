/*
 * Declares _PlanetEffect, whose ClearEffects hides an effect, and a pirate animation that
 * implements it by hiding its trails and ships. For _animTimeLength seconds after the latest
 * ShowAll, Update sets trail time to 2 s minus the gap between the last two ShowAll calls, when
 * that gap is positive.
 */
using UnityEngine;

public interface _PlanetEffect
{
    void ClearEffects();
}

public class _PirateAnim : MonoBehaviour, _PlanetEffect
{
    private bool _showOnce;

    [SerializeField]
    private TrailRenderer[] _trails;
    [SerializeField]
    private GameObject[] _ships;
    private float delay;
    private float lastShowTime;
    [SerializeField]
    private float _animTimeLength = 3f;

    void ShowAll(bool active)
    {
        // not allow to init too frequently
        delay = Time.time - lastShowTime;
        // delay is the gap since the previous call, so calls 0.5 s apart give the trails a time of
        // 1.5 s in Update.
        _showOnce = true;
        lastShowTime = Time.time;

        var count = _trails.Length;
        for (var i = 0; i < count; i++)
        {
            if (_trails[i] != null)
            {
                _trails[i].gameObject.SetActive(active);
            }
        }

        count = _ships.Length;
        for (var i = 0; i < count; i++)
        {
            // Every ship entry must be set; only trail entries may be null.
            _ships[i].gameObject.SetActive(active);
        }
    }

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (!_showOnce)
        {
        }
        else if (Time.time - lastShowTime < _animTimeLength)
        {
            if (delay > 0)
            {
                var count = _trails.Length;
                for (var i = 0; i < count; i++)
                {
                    if (_trails[i] != null)
                    {
                        _trails[i].time = 2f - delay;
                    }
                }
            }
        }
    }

    public void ClearEffects()
    {
        ShowAll(false);
        _showOnce = false;
    }
}

using UnityEngine;

/// <summary>
/// Counts frames per second for the in-game fps display.
/// </summary>
public class CustomFpsCounter : MonoBehaviour
{
    private int _frames;
    private float _time;

    private void Update()
    {
        _frames++;
        _time += Time.unscaledDeltaTime;
        if (_time >= 1f)
        {
            InGameFpsShow.FPS = ((int)(_frames / _time)).ToString();
            _frames = 0;
            _time = 0;
        }
    }
}

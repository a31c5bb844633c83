/*
 * Counts frames over at least half a second and writes frames divided by elapsed time to
 * InGameFpsShow.FPS: 31 frames in 0.52 s shows about 59.6.
 */
using UnityEngine;

/// <summary>
/// used to measure user's game's fps.
/// </summary>
public class _FpsCounter : MonoBehaviour
{
    private const float UpdateInterval = 0.5f;
    private int _frames;
    private float _fps;
    private float _time;

    void Start()
    {
    }

    void SwitchFpsShown()
    {
        InGameFpsShow.Show = !InGameFpsShow.Show;
    }

    void Update()
    {
        _frames++;
        _time += Time.deltaTime;
       
        if(_time >= UpdateInterval)
        {
            _fps = _frames / _time;
            InGameFpsShow.FPS = _fps.ToString(); //小数转换成字符
            _frames = 0;
            _time = 0;
        }
    }
}

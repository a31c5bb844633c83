/*
 * Binds one settings row's slider and percent label to a volume. The type string decides the
 * target: the sound type sets sound volume, and any other type sets both background music and
 * ambient volume. The constructor subscribes the slider, so InitValue's slider assignment also
 * reaches ChangeMusicVoice whenever Unity raises onValueChanged.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Object = UnityEngine.Object;
/// <summary>
/// 设置Value
/// </summary>
public class _SetMusicValue
{
    private Transform _transform;

    private Text _txtValue;
    
    private Slider _sldValue;

    private string _musicType;

    private float _value;

    /// <summary>
    /// Holds the last value passed to ChangeMusicVoice and stays 0 until that has run.
    /// </summary>
    public float Value { get { return _value; } }

    public _SetMusicValue(Transform trs ,string  type)
    { 
        _transform = trs;
        _txtValue = _transform.FindText("TextValue");
       
        _sldValue = _transform.Find<Slider>("Slider");
        _musicType = type;
        _sldValue.onValueChanged.AddListener(ChangeMusicVoice);
    }
    
    public void InitValue()
    {
        var value = GameSetting.GetVoice(_musicType);
        // The label shows the volume as a rounded percent, for example 0.456 becomes 46%.
        _txtValue.text = Mathf.RoundToInt(value * 100f).ToString() + "%";
        _sldValue.value = value;
    }

    public void ChangeMusicVoice(float voice)
    {
        if (_musicType == GameSetting._gs_sound)
        {
            Game.Instance.AudioManager.SoundVolume = voice;
        }
        else
        {
            Game.Instance.AudioManager.BgmVolume = voice;
            Game.Instance.AudioManager.AmbientVolume = voice;
        }
        _value = voice;
        _txtValue.text = Mathf.RoundToInt(voice * 100f).ToString() + "%";
    }
}

using UnityEngine;

/// <summary>
/// 声音管理. A component of the start scene's Main object, beside __Game__. The music plays on the
/// first AudioSource of Main (Game.IsPlayingSoundById reads its clip), the ambient sound on the
/// second, effects once over the music. A clip is the asset named by its sound id. Each kind has
/// its own volume (0 to 1, from GameSetting), applied at once to what plays.
/// </summary>
public class AudioManager : MonoBehaviour
{
    public static AudioManager Instace { get; private set; }

    private AudioSource _music;
    private AudioSource _ambient;
    private float _bgmVolume = 1f;
    private float _ambientVolume = 1f;
    private float _musicScale = 1f;
    private float _ambientScale = 1f;

    public float SoundVolume { get; set; } = 1f;

    public float BgmVolume
    {
        get { return _bgmVolume; }
        set { _bgmVolume = value; _music.volume = _musicScale * value; }
    }

    public float AmbientVolume
    {
        get { return _ambientVolume; }
        set { _ambientVolume = value; _ambient.volume = _ambientScale * value; }
    }

    void Awake()
    {
        Instace = this;
        _music = gameObject.AddComponent<AudioSource>();
        _ambient = gameObject.AddComponent<AudioSource>();
    }

    /// <summary>
    /// Background replaces the music and Background1 the ambient sound; any other type plays once.
    /// Without an id it is the ordinary button click (9).
    /// </summary>
    public void PlaySound(AudioType type = AudioType.UI, int id = 9, float volume = 1f, float delay = 0f, float fadeIn = 0f, float pitch = 1f, bool loop = false)
    {
        AudioClip clip = JDResources.Load<AudioClip>(id.ToString());
        if (type == AudioType.Background || type == AudioType.Background1)
        {
            bool music = type == AudioType.Background;
            AudioSource source = music ? _music : _ambient;
            if (music) _musicScale = volume; else _ambientScale = volume;
            source.clip = clip;
            source.volume = volume * (music ? _bgmVolume : _ambientVolume);
            source.pitch = pitch;
            source.loop = loop;
            source.Play();
            return;
        }
        _music.PlayOneShot(clip, volume * SoundVolume);
    }

    /// <summary>
    /// An effect on a source of its own (a ship's), at the effect volume.
    /// </summary>
    public void PlaySound(AudioSource source, int id, float volume = 1f, float delay = 0f, float fadeIn = 0f, float pitch = 1f, bool loop = false)
    {
        source.clip = JDResources.Load<AudioClip>(id.ToString());
        source.volume = volume * SoundVolume;
        source.pitch = pitch;
        source.loop = loop;
        source.Play();
    }

    public void StopSound(AudioType type, float fadeOut = 0f)
    {
        (type == AudioType.Background1 ? _ambient : _music).Stop();
    }

    public void PauseSound(AudioType type)
    {
        (type == AudioType.Background1 ? _ambient : _music).Pause();
    }

    /// <summary>
    /// The click of an ordinary button.
    /// </summary>
    public void PlaySoundOfNormalBtn()
    {
        PlaySound(AudioType.UI, 9);
    }
}

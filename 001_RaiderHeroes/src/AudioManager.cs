using UnityEngine;

/// <summary>
/// 声音管理. A component of the start scene's Main object, beside __Game__. Music, ambient sound and
/// effects each have their own volume (0 to 1, from GameSetting). The clips are art that the
/// project does not ship, so playing one leaves nothing to hear.
/// </summary>
public class AudioManager : MonoBehaviour
{
    public static AudioManager Instace { get; private set; }

    public float SoundVolume = 1f;
    public float BgmVolume = 1f;
    public float AmbientVolume = 1f;

    void Awake()
    {
        Instace = this;
    }

    public void PlaySound(AudioType type = AudioType.UI, int id = 0, float volume = 1f, float delay = 0f, float fadeIn = 0f, float pitch = 1f, bool loop = false)
    {
    }

    public void PlaySound(AudioSource source, int id, float volume = 1f)
    {
    }

    public void StopSound(AudioType type, int id)
    {
    }

    /// <summary>
    /// The click of an ordinary button.
    /// </summary>
    public void PlaySoundOfNormalBtn()
    {
        PlaySound(AudioType.UI, 9);
    }
}

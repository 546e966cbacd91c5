using UnityEngine;

/// <summary>
/// Plays the background music on one source and sound effects through the AudioPool. Clips are
/// looked up by their asset name, e.g. "Menu/navigation". Mute states live in Preferences, so they
/// survive restarts.
/// </summary>
public class SoundManager : MonoBehaviour
{
    private static SoundManager _instance;
    public static SoundManager Instance
    {
        get { return _instance; }
    }

    [SerializeField]
    private AudioClip[] m_AudioClips;
    [SerializeField]
    private AudioPool m_AudioPool;
    [SerializeField]
    private AudioSource m_BackgroundAudioSource;

    public AudioSource BackgroundAudioSource
    {
        get { return m_BackgroundAudioSource; }
    }

    public bool IsMusicEnabled
    {
        get { return !Preferences.GetMusicMuted(); }
    }

    public bool IsSfxEnabled
    {
        get { return !Preferences.GetSfxMuted(); }
    }

    //=============================================================================
    #region UNITY FUNCTIONS

    void Awake()
    {
        _instance = this;
        m_BackgroundAudioSource.volume = Preferences.GetMusicVolume();
        m_BackgroundAudioSource.mute = Preferences.GetMusicMuted();
    }

    #endregion

    //=============================================================================
    #region MUSIC

    /// <summary>
    /// Keeps the music running when the requested clip is already playing, so moving between
    /// screens with the same music does not restart it.
    /// </summary>
    public void PlayBackgroundMusic(string name, bool loop)
    {
        AudioClip clip = GetClip(name);
        if (clip == null)
        {
            return;
        }

        if (m_BackgroundAudioSource.clip == clip && m_BackgroundAudioSource.isPlaying)
        {
            return;
        }

        m_BackgroundAudioSource.clip = clip;
        m_BackgroundAudioSource.loop = loop;
        // The run raises the pitch with the speed; new music starts at normal pitch.
        m_BackgroundAudioSource.pitch = 1f;
        m_BackgroundAudioSource.Play();
    }

    public void RestartBackgroundMusic(string name)
    {
        AudioClip clip = GetClip(name);
        if (clip == null)
        {
            return;
        }

        m_BackgroundAudioSource.clip = clip;
        m_BackgroundAudioSource.pitch = 1f;
        m_BackgroundAudioSource.Play();
    }

    public void ToggleBackgroundMute()
    {
        bool muted = !Preferences.GetMusicMuted();
        Preferences.SetMusicMuted(muted);
        m_BackgroundAudioSource.mute = muted;
    }

    #endregion

    //=============================================================================
    #region SOUND EFFECTS

    /// <summary>
    /// Null while effects are muted or when no clip has that name.
    /// </summary>
    public AudioSource PlaySound(string name)
    {
        return PlaySound(GetClip(name));
    }

    /// <summary>
    /// Null while effects are muted or for a null clip. Callers may change the returned source's
    /// volume or pitch; a reused pool source starts again from the stored volume and normal pitch.
    /// </summary>
    public AudioSource PlaySound(AudioClip clip)
    {
        if (clip == null || !IsSfxEnabled)
        {
            return null;
        }

        AudioSource source = m_AudioPool.InstantiateAudioSource(clip);
        source.volume = Preferences.GetSoundVolume();
        source.pitch = 1f;
        source.Play();
        return source;
    }

    public void ToggleSfxMute()
    {
        Preferences.SetSfxMuted(!Preferences.GetSfxMuted());
    }

    #endregion

    private AudioClip GetClip(string name)
    {
        foreach (AudioClip clip in m_AudioClips)
        {
            if (clip != null && clip.name == name)
            {
                return clip;
            }
        }
        return null;
    }
}

/*
 * Plays background music on one looping AudioSource and short effects on a second AudioSource,
 * both added to this object's GameObject during Awake. Enum values are mapped to clips assigned in
 * the Inspector by getMusic and getSound, and playMusic and playSound check PlayerSettings before
 * starting playback. currentMusic records which track was last started, so asking again for the
 * same track does not restart it.
 */
using UnityEngine;

public class AudioManager : TFMonoBehaviourSingleton<AudioManager>
{
    public enum Music
    {
        NONE,
        INTRO,
        GAMEPLAY
    }
    /// <summary>
    /// NONE means no track is recorded as playing, so the next playMusic call for any track will
    /// start it.
    /// </summary>
    private Music currentMusic = Music.NONE;

    public AudioClip SoundGlassButton;
    public AudioClip SoundEditButton;
    public AudioClip SoundCardButton;
    public AudioClip SoundModeButton;
    public AudioClip SoundOnOffButton;
    public AudioClip SoundToggle;

    public AudioClip SoundCard1;
    public AudioClip SoundCard2;
    public AudioClip SoundCard3;
    public AudioClip SoundCard4;
    public AudioClip SoundOpenHand;
    public AudioClip SoundAvatarGrow;
    public AudioClip SoundFold;

    public AudioClip MusicIntro;
    public AudioClip MusicGameplay;

    public enum Sound
    {
        CLICK_GLASS,
        CLICK_EDIT,
        CLICK_MODE,
        CLICK_ONOFF,
        CLICK_CARD,
        CLICK_TOGGLE,
        DEAL_CARD_1,
        DEAL_CARD_2,
        DEAL_CARD_3,
        DEAL_CARD_4,
        OPEN_HAND,
        AVATAR_GROW,
        FOLD
    }
    /// <summary>
    /// Static, so the null checks in Awake keep any later instance from adding a second pair of
    /// sources.
    /// </summary>
    private static AudioSource currentMusicAudioSource;
    private static AudioSource currentSound;

    protected override void Awake() 
    {
        // base.Awake either keeps this object across scenes or schedules its destruction when
        // another instance exists; Destroy is deferred, so the rest of Awake still runs.
        base.Awake();
        if (currentMusicAudioSource == null)
        {
            currentMusicAudioSource = gameObject.AddComponent<AudioSource>();
            currentMusicAudioSource.loop = true;
        }
        if (currentSound == null)
        {
            currentSound = gameObject.AddComponent<AudioSource>();

        }
        currentMusic = Music.NONE;
        playMusic(Music.INTRO);
    }

    /// <summary>
    /// Resumes whatever clip the source already holds, without checking settings or updating
    /// currentMusic.
    /// </summary>
    internal void playMusic()
    {
        if (currentMusicAudioSource != null)
        {
            currentMusicAudioSource.Play();
            currentMusicAudioSource.loop = true;
        }
    }

    /// <summary>
    /// Example: GAMEPLAY is playing and INTRO is requested, so the clip differs, the source stops,
    /// and INTRO is played if music is enabled. If music is disabled, INTRO is loaded but stays
    /// stopped with currentMusic at NONE, so a later INTRO request will start it. Requesting NONE
    /// loads a null clip and plays nothing.
    /// </summary>
    public void playMusic(Music music) 
    {
        AudioClip clip = getMusic(music);
        if (currentMusicAudioSource != null)
        {
            // Resetting currentMusic here lets the enabled check below start the new clip; for the
            // same clip nothing stops and playback carries on.
            if (clip != currentMusicAudioSource.clip)
            {
                currentMusicAudioSource.Stop();
                currentMusic = Music.NONE;
            }
            currentMusicAudioSource.clip = clip;
        }

        if (PlayerSettings.Instance.isMusicEnabled() && currentMusic != music)
        {
            if (currentMusicAudioSource!= null)
            {
                currentMusicAudioSource.clip = clip;
                currentMusicAudioSource.Play();
            }
            currentMusic = music;
        }
    }

    public void stopMusic()
    {
        if (currentMusicAudioSource != null)
        {
            currentMusicAudioSource.Stop();
        }
        // Clearing currentMusic lets the next playMusic call for the same track start it again.
        currentMusic = Music.NONE;
    }

    AudioClip getMusic(Music music)
    {
        switch (music)
        {
            case Music.INTRO:
                return MusicIntro;
            case Music.GAMEPLAY:
                return MusicGameplay;
            default:
                return null;
        }
    }

    /// <summary>
    /// PlayOneShot lets effects overlap on the single source. With sound disabled, or a clip left
    /// unassigned, the call does nothing.
    /// </summary>
    public void playSound(Sound sound)
    {
        bool isSoundEnabled = PlayerSettings.Instance.isSoundEnabled();
        if (isSoundEnabled && currentSound != null) 
        {
            AudioClip soundClip = getSound(sound);
            if (soundClip != null) 
            {
                currentSound.PlayOneShot(soundClip);
            }
        }
    }

    /// <summary>
    /// Also sets the effect source's volume, which playSound relies on by calling this before
    /// PlayOneShot.
    /// </summary>
    AudioClip getSound(Sound sound)
    {
        // Reset to full volume each call, so the lower volume for OPEN_HAND (0.5) or AVATAR_GROW
        // (0.4) does not carry over to the next sound.
        currentSound.volume = 1f;
        switch (sound)
        {
            case Sound.CLICK_GLASS:
                return SoundGlassButton;
            case Sound.CLICK_EDIT:
                return SoundEditButton;
            case Sound.CLICK_MODE:
                return SoundModeButton;
            case Sound.CLICK_ONOFF:
                return SoundOnOffButton;
            case Sound.CLICK_CARD:
                return SoundCardButton;
            case Sound.CLICK_TOGGLE:
                return SoundToggle;
            case Sound.DEAL_CARD_1:
                return SoundCard1;
            case Sound.DEAL_CARD_2:
                return SoundCard2;
            case Sound.DEAL_CARD_3:
                return SoundCard3;
            case Sound.DEAL_CARD_4:
                return SoundCard4;
            case Sound.OPEN_HAND:
                currentSound.volume = 0.5f;
                return SoundOpenHand;
            case Sound.AVATAR_GROW:
                currentSound.volume = 0.4f;
                return SoundAvatarGrow;
            case Sound.FOLD:
                return SoundFold;
            default:
                return null;
        }
    }

    

}

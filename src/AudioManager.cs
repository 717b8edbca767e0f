using UnityEngine;

/// <summary>
/// Single music player that survives scene loads; the first instance wins and later copies destroy
/// themselves in Awake.
/// </summary>
public class AudioManager : MonoBehaviour
{
    // Singleton
    public static AudioManager instance;

    // Bool variable for music mute state
    public bool isMuted = false;
    /// <summary>
    /// While true, PlayMusic ignores every call, so level music cannot replace dialogue music until
    /// this is cleared.
    /// </summary>
    public bool isDialogueActive { get; set; }

    private AudioSource musicSource;

    // For continuous music played
    private AudioClip currentClip;

    private void Awake() {
        // Singleton implementation
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (instance != this) 
        {
            // The duplicate returns here so it never adds a second AudioSource to an object that
            // is being destroyed.
            Destroy(gameObject);
            return;
        }

        // The AudioSource is created in code, so this object needs none assigned in the editor.
        musicSource = gameObject.AddComponent<AudioSource>();
        musicSource.loop = true; // To loop the music
    }

    public void PlayMusic(AudioClip newClip, float volume)
    {
        // If dialogue music is active, don't play level music
        if (isDialogueActive)
        {
            return;
        }

        // Passing the clip already tracked does not restart it, which keeps music continuous
        // across scenes that share a track.
        if (newClip != currentClip && musicSource != null) // If different music or AudioSource is available
        {
            // Stop and reset current track
            musicSource.Stop();

            musicSource.clip = newClip;
            musicSource.volume = volume;

            // When muted, the new clip and volume are still stored, so unmuting can start it.
            if (!isMuted) // If user's music setting is unmuted
            {
                musicSource.Play();
            }

            currentClip = newClip; // Track current clip
        }
        else
        {
            if (isMuted) // If user's music setting is set to Mute Sound
            {
                PauseMusic(); // Pause music instead of playing
            }
        }
    }

    /// <summary>
    /// Mute is applied twice: the global listener volume is zeroed and the music source is paused
    /// to keep its position.
    /// </summary>
    public void ToggleSound() 
    {
        isMuted = !isMuted;

        // Control the global audio volume in Unity
        AudioListener.volume = isMuted ? 0 : 1;

        // Pause or unpause the music source
        if (musicSource != null)
        {
            if (isMuted)
            {
                PauseMusic(); // Pause instead of stopping to maintain the playback position
            }
            else
            {
                if (musicSource.clip) // If there is a clip assigned
                {
                    musicSource.UnPause(); // Unpause if a clip is assigned
                    // A clip stored while muted was never started, so unpausing alone stays silent
                    if (!musicSource.isPlaying)
                    {
                        musicSource.Play();
                    }
                }
            }
        }
    }

    // Check if music is currently playing
    public bool IsPlaying()
    {
        return musicSource != null && musicSource.isPlaying;
    }

    public AudioClip GetPlayingClip()
    {
        return currentClip;
    }

    // Check if music is paused
    public bool IsPaused()
    {
        // A source that is stopped or never started also counts as paused here, as long as sound
        // is not muted.
        return musicSource != null && !musicSource.isPlaying && !isMuted;
    }

    // Pause music on mute
    private void PauseMusic()
    {
        if (musicSource != null && musicSource.isPlaying)
        {
            musicSource.Pause();
        }
    }

    /// <summary>
    /// Same as PlayMusic but without the isDialogueActive check, so dialogue music can always take
    /// over.
    /// </summary>
    public void PlayDialogueMusic(AudioClip newClip, float volume)
    {
        if (newClip != currentClip && musicSource != null) // If different music or AudioSource is available
        {
            // Stop and reset current track
            musicSource.Stop();

            musicSource.clip = newClip;
            musicSource.volume = volume;

            if (!isMuted) // If user's music setting is unmuted
            {
                musicSource.Play();
            }

            currentClip = newClip; // Track current clip
        }
        else
        {
            if (isMuted) // If user's music setting is set to Mute Sound
            {
                PauseMusic(); // Pause music instead of playing
            }
        }
    }
}

/*
 * Hands the scene's music clip to the persistent AudioManager instead of playing it on the scene's
 * own source, so the music can continue across scene loads.
 */
using UnityEngine;

public class MusicController : MonoBehaviour
{
    public AudioSource sceneMusic;
    public float volume = 0.075f;

    private void Awake()
    {
        // Pause the music source initially
        if (sceneMusic != null)
        {
            sceneMusic.Stop();
        }
    }

    private void Start()
    {
        // Check if dialogue is not active before playing level music
        if (AudioManager.instance != null && sceneMusic != null && !AudioManager.instance.isDialogueActive)
        {
            // Skips restarting when the same clip is already playing, so a track shared by
            // consecutive scenes continues without a break.
            if (AudioManager.instance.GetPlayingClip() != sceneMusic.clip || !AudioManager.instance.IsPlaying())
            {
                if (!AudioManager.instance.isMuted)
                {
                    AudioManager.instance.PlayMusic(sceneMusic.clip, volume);
                }
            }
        }
    }
}

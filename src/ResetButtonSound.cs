using UnityEngine;

/// <summary>
/// Plays the assigned sound when called from a button's click event.
/// </summary>
public class ResetButtonSound : MonoBehaviour
{
    public AudioSource moveButtonSound;

    // Play the button sound
    public void Play()
    {
        moveButtonSound.Play();
    }
}

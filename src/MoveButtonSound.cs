using UnityEngine;

public class MoveButtonSound : MonoBehaviour
{
    public AudioSource[] validMovementSounds;
    public AudioSource invalidMovementSound;
    private System.Random random = new System.Random();

    /// <summary>
    /// Picks one sound uniformly at random; the array must not be empty, or indexing throws.
    /// </summary>
    public void PlayValidMovementSound()
    {
        // Play a random valid movement sound
        validMovementSounds[random.Next(validMovementSounds.Length)].Play();
    }

    public void PlayInvalidMovementSound()
    {
        // Play the invalid movement sound
        invalidMovementSound.Play();
    }
}

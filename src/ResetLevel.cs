/*
 * Plays the reset sound and reloads the active scene once the clip's full length has elapsed.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ResetLevel: MonoBehaviour
{
    public AudioSource resetSound;

    public void Reset() 
    {
        StartCoroutine(ResetCoroutine());
    }

    private IEnumerator ResetCoroutine() 
    {
        resetSound.Play();

        // Waiting for the clip's length lets the sound finish before the reload.
        yield return new WaitForSeconds(resetSound.clip.length);

        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }
}

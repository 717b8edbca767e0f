using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ChangeScene : MonoBehaviour
{
    public Image blackFade;
    public AudioSource nextLevelAudioClip; // assign in inspector
    public AudioSource mainScreenAudioClip; // assign in inspector

    public void LoadNextLevel()
    {
        // With nothing saved, the -1 default loads Level_0; after level 2 is completed it loads
        // Level_3.
        int currentLevel = PlayerPrefs.GetInt("HighestLevelCompleted", -1); // Get the highest completed level, default is -1
        string nextLevel = "Level_" + (currentLevel + 1); // Assuming your levels are named "Level_0", "Level_1", "Level_2", etc.
           
        //Play the sound for going to next level
        nextLevelAudioClip.Play();

        StartTransition(nextLevel); // Start the transition to the next level
    }

    public void LoadMainScreen()
    {
        //Play the sound for going to main screen
        mainScreenAudioClip.Play();
        StartTransition("MainScreen"); // Start the transition to the main screen
    }

  

    public void StartTransition(string sceneName)
    {
        StartCoroutine(TransitionToScene(sceneName));
    }

    IEnumerator TransitionToScene(string sceneName)
    {
            // Fade to black
    float t = 0;
    // Alpha grows with frame time, so the fade takes about one second at any frame rate; alpha is
    // set before t advances, so the last frame shown is just under 1.
    while(t < 1)
    {
        Color color = blackFade.color;
        color.a = t;
        blackFade.color = color;

        yield return null;

        // Increment t independent of frame rate
        t += Time.deltaTime; 
    }


        // Holds the black screen one more second before the scene loads.
        yield return new WaitForSeconds(1f); // Adjust this delay to match the completion sound's length

        SceneManager.LoadScene(sceneName); // Load the next level after transition
    }
}

using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LevelCompletion: MonoBehaviour
{
    public bool levelCompleted = false;

    public AudioSource completionSound;

    public GameObject completionCanvas;
    public GameObject winText;
    public TextMeshProUGUI continueText;

    public ChangeScene changeScene;
    // Start is called before the first frame update
    void Start()
    {
        completionCanvas.SetActive(false);
        winText.SetActive(false);
        continueText.enabled = false;
    }

    public void TriggerCompletion() 
    {
        StartCoroutine(CompletionCoroutine());
    }

    /// <summary>
    /// Steps: save progress, sound, show win text after 0.2 s, show continue text after 1 s more,
    /// then wait for input.
    /// </summary>
    private IEnumerator CompletionCoroutine() 
    {
        levelCompleted = true;
        MarkLevelAsCompleted();

        completionSound.Play();
        yield return new WaitForSeconds(0.2f);

        completionCanvas.SetActive(true);
        winText.SetActive(true);

        // Wait 1 seconds
        yield return new WaitForSeconds(1f);

        continueText.enabled = true;
        StartCoroutine(FadeInContinueText());

        // Wait 0.2 seconds before allowing input
        yield return new WaitForSeconds(0.2f);

        // Wait until any key is pressed
        yield return new WaitUntil(() => Input.anyKey);

        // Go to next level
        changeScene.LoadNextLevel();
    }

    private IEnumerator FadeInContinueText() 
    {
        float duration = 0.5f; // Duration of the fade
        float counter = 0;
        Color textColor = continueText.color;
        textColor.a = 0;
        continueText.color = textColor;

        while (counter < duration)
        {
            counter += Time.deltaTime;
            float alpha = Mathf.Lerp(0, 1, counter / duration);
            continueText.color = new Color(textColor.r, textColor.g, textColor.b, alpha);
            yield return null;
        }
    }

    public void MarkLevelAsCompleted()
    {
        string currentSceneName = SceneManager.GetActiveScene().name;

        // Extract level number from scene name
        if (int.TryParse(currentSceneName.Replace("Level_", ""), out int completedLevel))
        {
            // Unlike IntroductionCompletion this defaults to 0, so a level numbered 0 is never
            // recorded here.
            int highestLevelCompleted = PlayerPrefs.GetInt("HighestLevelCompleted", 0); // Default to 0 if not set

            // Update only if the completed level is higher than the recorded highest level
            if (completedLevel > highestLevelCompleted)
            {
                PlayerPrefs.SetInt("HighestLevelCompleted", completedLevel);
            }
        }
        else
        {
            Debug.LogError("Failed to parse level number from scene name: " + currentSceneName);
        }
    }
}

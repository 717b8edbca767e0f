/*
 * Runs a scene's one-time dialogue: the text is typed out character by character, then a left
 * click hides the dialogue canvas and shows the game canvas again. While it runs, the shared
 * AudioManager's dialogue flag blocks level music so the dialogue track keeps playing. Ending
 * clears the flag, restarts the scene music and raises OnDialogueEnd for listeners such as the
 * LevelManager title fade.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class DialogueManager : MonoBehaviour
{
    public GameObject dialogueCanvas;
    public GameObject gameCanvas;
    public TextMeshProUGUI dialogueText;
    public string fullText;
    public float delay = 0.05f;
    public bool displayContinue = false;
    public GameObject nextButton;
    private Image nextButtonImage;
    private bool isTextFinished = false;
    private string currentText = "";
    public static bool isDialogueRunning = false;
    public AudioClip dialogueMusic;
    public MusicController musicController;

    public UnityEvent OnDialogueEnd;


    // Start is called before the first frame update
    void Start()
    {
        dialogueCanvas.SetActive(false);
        nextButton.SetActive(false);
        // The next button starts fully transparent so FadeInButton can raise its alpha from 0 to
        // 1.
        nextButtonImage = nextButton.GetComponent<Image>();
        Color buttonColor = nextButtonImage.color;
        buttonColor.a = 0.0f;
        nextButtonImage.color = buttonColor;

        // For Dialogues that only run once
        if (SceneManager.GetActiveScene().name != "Level_1")
            {
                // In Level_1 the dialogue starts only when InitiateDialogue is called as a public
                // method.
                InitiateDialogue();
            }
    }

    private void Update()
    {
        if (isTextFinished && Input.GetMouseButtonDown(0))
        {
            // Cleared first so clicks on later frames do not run EndDialogue again.
            isTextFinished = false;
            EndDialogue();
        }
    }

    public void InitiateDialogue()
    {
        // Create a unique key for each scene's dialogue
        string dialogueKey = SceneManager.GetActiveScene().name;

        // Check if dialogue has already been shown
        bool dialogueShown = PlayerPrefs.GetInt(dialogueKey, 0) != 0;

        // The scene name is the PlayerPrefs key, so once a dialogue is marked shown it is skipped
        // on every later load of that scene, including a reload by ResetLevel.
        if (!dialogueShown)
        {
            gameCanvas.SetActive(false);
            dialogueCanvas.SetActive(true);
            isDialogueRunning = true;
            // PlayMusic returns early while this is set, but PlayDialogueMusic ignores the flag,
            // so the dialogue track can still start below.
            AudioManager.instance.isDialogueActive = true;


            AudioManager.instance.PlayDialogueMusic(dialogueMusic, 0.075f);

            StartCoroutine(ShowText());

            // Mark dialogue as shown
            PlayerPrefs.SetInt(dialogueKey, 1);
        }
    }

    IEnumerator ShowText()
    {
        for (int i = 0; i < fullText.Length; i++)
        {
            currentText = fullText.Substring(0, i + 1);
            dialogueText.text = currentText;

            // Determine the delay based on the character.
            char c = fullText[i];
            // With the default 0.05 s, a comma or semicolon waits 0.2 s and a period, '!' or '?'
            // waits 0.6 s, so "Hi." takes 0.05 + 0.05 + 0.6 = 0.7 s.
            float delay = this.delay;
            if (",;".Contains(c.ToString()))
            {
                delay *= 4f; // Pause a little longer.
            }
            else if (".!?".Contains(c.ToString()))
            {
                delay *= 12f; // Pause significantly longer.
            }

            yield return new WaitForSeconds(delay);
        }

        // From here a left click in Update ends the dialogue, even while the button is still
        // fading in.
        isTextFinished = true;
        nextButton.SetActive(true);
        StartCoroutine(FadeInButton());
    }

    IEnumerator FadeInButton()
    {
        float duration = 1.0f; // Duration of the fade.
        float currentTime = 0f;

        while (currentTime < duration)
        {
            currentTime += Time.deltaTime;
            // Alpha grows linearly with elapsed time and reaches 1 after one second.
            float alpha = currentTime / duration;
            Color newColor = nextButtonImage.color;
            newColor.a = alpha;
            nextButtonImage.color = newColor;

            yield return null;
        }
    }

    public void EndDialogue()
    {
        // Hide dialogue canvas and show game canvas
        dialogueCanvas.SetActive(false);
        gameCanvas.SetActive(true);
        isDialogueRunning = false;
        // The flag must be cleared before PlayMusic below, because PlayMusic returns early while
        // it is set and the scene music would not resume.
        AudioManager.instance.isDialogueActive = false;

        GameManager.instance.isMoving = false;

        AudioManager.instance.PlayMusic(musicController.sceneMusic.clip, 0.075f);
        // Trigger the DialogueEnd event
        OnDialogueEnd?.Invoke();
    }
}

using System.Collections;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class LevelManager : MonoBehaviour
{
    public TextMeshProUGUI levelTitle;

    // Time to stay visible after dialogue ends
    public float displayTime = 1.0f; 
    // Fade speed
    public float fadeSpeed = 0.25f;

    public DialogueManager dialogueManager; 

    /// <summary>
    /// The title fades in OnEnable and again each time the dialogue ends.
    /// </summary>
    void Start()
    {
        // Subscribe to the dialogue end event
        dialogueManager.OnDialogueEnd.AddListener(() => {
                StartCoroutine(DisplayAndFade());
        });
    }

    void OnEnable()
    {
        StartCoroutine(DisplayAndFade());
    }

    IEnumerator DisplayAndFade()
    {
        // Show the title again, as the last fade disabled it; set alpha to full
        levelTitle.gameObject.SetActive(true);
        Color startColor = levelTitle.color;
        startColor.a = 1f;
        levelTitle.color = startColor;

        // Wait for the display time
        yield return new WaitForSeconds(displayTime);

        // Fade out
        while (levelTitle.color.a > 0)
        {
            Color color = levelTitle.color;
            color.a -= fadeSpeed * Time.deltaTime;
            levelTitle.color = color;
            yield return null;
        }

        // Disable the title GameObject after fading
        levelTitle.gameObject.SetActive(false);
    }
}

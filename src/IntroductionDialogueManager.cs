using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// Runs a list of dialogue entries in order, with images, music cues and reply choices, then loads
/// the next scene.
/// </summary>
public class IntroductionDialogueManager : MonoBehaviour
{
    [System.Serializable]
    public struct DialogueEntry
    {
        public string text;
        public Sprite characterPicture;
        public bool hasReplyOptions;
        public bool startMusic;
        public bool stopMusic;
        public AudioClip dialogueMusicClip;
        public bool setPictureToBlack;
        public bool useNarratorFont;
    }

    public GameObject dialogueCanvas;
    public TextMeshProUGUI dialogueText;
    // Reference to the RectTransform of the TextMeshProUGUI component
    public RectTransform dialogueTextRectTransform;

    // Reference to the character's picture
    public Image characterImage;
    public List<DialogueEntry> dialogueEntries; // Store dialogue texts, images, and reply options here

    public GameObject replyOptionsCanvas;
    public Button option1Button;
    public Button option2Button;
    public AudioSource dialogueMusic;

    public Button nextDialogueButton;
    public AudioSource nextDialogueSFX;

    public float delay = 0.05f;
    private string currentText = "";
    private bool isTextFinished = false;
    private int currentDialogueIndex = 0;
    private bool isReplyOptionActive = false;

    public ChangeScene changeScene;
    public IntroductionCompletion introCompletion;
    
    private void Start()
    {
        // A null clip differs from any tracked clip, so this stops the manager's music and leaves
        // it silent here.
        AudioManager.instance.PlayMusic(null, 0f);

        dialogueCanvas.SetActive(true);

        StartCoroutine(ShowText(currentDialogueIndex));
    }

    private void Update()
    {
        if (isTextFinished && Input.GetMouseButtonDown(0) && !isReplyOptionActive)
        {
            NextDialogue();
        }
    }

    IEnumerator ShowText(int index)
    {
        DialogueEntry entry = dialogueEntries[index];

        // Start or stop music based on the option for this particular dialogue entry
        if (entry.startMusic && entry.dialogueMusicClip != null)
        {
            dialogueMusic.clip = entry.dialogueMusicClip;
            dialogueMusic.Play();
        }
        if (entry.stopMusic)
        {
            dialogueMusic.Stop();
        }

        // Update character image for each new dialogue based on the DialogueEntry properties
        characterImage.sprite = entry.characterPicture;
        if (entry.setPictureToBlack)
        {
            // The picture is tinted black but keeps its current alpha.
            float alpha = characterImage.color.a;
            characterImage.color = new Color(0f, 0f, 0f, alpha);
        }
        else
        {
            characterImage.color = Color.white;
        }

        // Every occurrence of "curse" is wrapped in rich-text colour tags, including inside longer
        // words.
        string formattedText = entry.text.Replace("curse", "<color=#800020>curse</color>");

        // Track the segments that should be colored
        List<int> colorSegments = new List<int>();

        // Find all "<color=" opening tags
        int colorStart = formattedText.IndexOf("<color=");
        // Each tag adds a pair of indices, tag start then tag end, so the list always holds an
        // even count.
        while (colorStart != -1)
        {
            int colorEnd = formattedText.IndexOf('>', colorStart) + 1;  // End of the opening tag
            colorSegments.Add(colorStart); // Start index of the colored segment
            colorSegments.Add(colorEnd);   // End index of the opening tag
            colorStart = formattedText.IndexOf("<color=", colorEnd);
        }

        // Find all "</color>" closing tags
        int closingTagStart = formattedText.IndexOf("</color>");
        while (closingTagStart != -1)
        {
            int closingTagEnd = closingTagStart + "</color>".Length;  // End of the closing tag
            colorSegments.Add(closingTagStart); // Start index of the closing tag
            colorSegments.Add(closingTagEnd);   // End index of the closing tag
            closingTagStart = formattedText.IndexOf("</color>", closingTagEnd);
        }

        // Sort the list based on the start index of each segment
        colorSegments.Sort();

        // Set the font style based on the entry
        if (entry.useNarratorFont)
        {
            // Italic narrator style
            dialogueText.fontStyle = FontStyles.Italic;
            dialogueText.color = Color.grey;
            // Change width of text box
            dialogueTextRectTransform.anchoredPosition = new Vector2(0.0f, dialogueTextRectTransform.anchoredPosition.y);
            // Narrator text gets a wider box centred at x = 0, since no character picture is shown
            // beside it.
            dialogueTextRectTransform.sizeDelta = new Vector2(14f, 2.5f);
            // Disable the character image
            characterImage.enabled = false;
        }
        else
        {
            // Default font
            dialogueText.fontStyle = FontStyles.Normal;
            dialogueText.color = Color.white;
            // Change width of text box
            dialogueTextRectTransform.anchoredPosition = new Vector2(-1.5f, dialogueTextRectTransform.anchoredPosition.y);
            dialogueTextRectTransform.sizeDelta = new Vector2(11f, 2.5f);
            // Enable the character image
            characterImage.enabled = true;
        }

        int segmentIndex = 0;
        for (int i = 0; i < formattedText.Length; i++)
        {
            // Check if the current character is the start of a colored segment
            if (segmentIndex < colorSegments.Count && i == colorSegments[segmentIndex])
            {
                // Skip over the entire color tag segment
                i = colorSegments[segmentIndex + 1] - 1;
                // A tag directly after another one is not skipped here, since only one pair is
                // checked per character.
                segmentIndex += 2;
            }

            currentText = formattedText.Substring(0, i + 1);
            dialogueText.text = currentText;

            // Determine the delay based on the character.
            char c = formattedText[i];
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

        isTextFinished = true;

        // With reply options shown, clicks are ignored in Update until an option handler clears
        // isReplyOptionActive.
        if (entry.hasReplyOptions)
        {
            isReplyOptionActive = true;
            replyOptionsCanvas.SetActive(true);
        }
        else
        {
            StartCoroutine(FadeInNextButton(0.5f)); // Adjust the fade-in duration as needed
        }
    }

    IEnumerator FadeInNextButton(float duration)
    {
        // Start with the button invisible
        Color color = nextDialogueButton.image.color;
        color.a = 0;
        nextDialogueButton.image.color = color;
        nextDialogueButton.gameObject.SetActive(true);

        float elapsedTime = 0f;

        while (elapsedTime < duration)
        {
            elapsedTime += Time.deltaTime;
            color.a = elapsedTime / duration;
            nextDialogueButton.image.color = color;
            yield return null;
        }

        // Ensure it's fully visible at the end
        color.a = 1;
        nextDialogueButton.image.color = color;
    }

    public void NextDialogue()
    {
        // Play "next" sound
        nextDialogueSFX.Play();

        // The last entry is not advanced past; moving on from it ends the dialogue and loads the
        // next scene.
        if (currentDialogueIndex < dialogueEntries.Count - 1)
        {
            isTextFinished = false;
            isReplyOptionActive = false;
            replyOptionsCanvas.SetActive(false);

            currentDialogueIndex++;

            nextDialogueButton.gameObject.SetActive(false);
            StartCoroutine(ShowText(currentDialogueIndex));
        }
        else
        {
            // Later clicks must not end the dialogue again while the scene changes
            isTextFinished = false;
            EndDialogue();
        }

        // Deselect Button for Repeated Sounds
        EventSystem.current.SetSelectedGameObject(null);
    }

    public void EndDialogue()
    {
        dialogueCanvas.SetActive(false);
        dialogueMusic.Stop();

        // Progress is saved before the scene change starts.
        introCompletion.MarkLevelAsCompleted();

        changeScene.LoadNextLevel();
    }

    // Methods for UI Button OnClick Events

    public void Option1Selected()
    {
        // Handle Option 1 being selected
        isReplyOptionActive = false;
        NextDialogue();
    }

    public void Option2Selected()
    {
        // Handle Option 2 being selected
        isReplyOptionActive = false;
    }
}

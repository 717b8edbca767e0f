using UnityEngine;
using UnityEngine.UI;

public class SoundButtonController : MonoBehaviour
{
    public Sprite soundOnSprite;
    public Sprite soundOffSprite;
    public Button soundButton; // The button that toggles sound

    private void Start()
    {
        UpdateButtonTexture();
    }

    public void ToggleSound()
    {
        if (AudioManager.instance != null)
        {
            AudioManager.instance.ToggleSound();
            UpdateButtonTexture();
        }
    }

    private void UpdateButtonTexture()
    {
        if (AudioManager.instance != null)
        {
            // The icon mirrors the manager's state, which persists across scenes, not a setting
            // kept here.
            bool isMuted = AudioManager.instance.isMuted;
            // Get the Image component of the button
            Image buttonImage = soundButton.GetComponent<Image>();
            if (buttonImage != null)
            {
                // Select the appropriate sprite based on isMuted
                buttonImage.sprite = isMuted ? soundOffSprite : soundOnSprite;
            }
        }
    }
}

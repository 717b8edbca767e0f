using UnityEngine;

/// <summary>
/// Handler for the quit button; in the editor the call does nothing and only the log appears.
/// </summary>
public class QuitButton : MonoBehaviour
{
    // This function will be called when the button is clicked
    public void QuitGame()
    {
        // Quit the application (works in build mode)
        Application.Quit();

        // In the editor, Application.Quit doesn't do anything, so this is for testing
        Debug.Log("Game has been quit");
    }
}

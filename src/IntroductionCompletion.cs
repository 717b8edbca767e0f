using UnityEngine;
using UnityEngine.SceneManagement;

public class IntroductionCompletion : MonoBehaviour
{
    public void MarkLevelAsCompleted()
    {
        string currentSceneName = SceneManager.GetActiveScene().name;

        // Extract level number from scene name
        if (int.TryParse(currentSceneName.Replace("Level_", ""), out int completedLevel))
        {
            // The default of -1 lets a level numbered 0 be stored on first completion.
            int highestLevelCompleted = PlayerPrefs.GetInt("HighestLevelCompleted", -1); // Default to -1 if not set

            // Update only if the completed level is higher than the recorded highest level
            if (completedLevel > highestLevelCompleted)
            {
                PlayerPrefs.SetInt("HighestLevelCompleted", completedLevel);
            }
        }
        else
        {
            // Scene names must be "Level_" followed by a whole number, or no progress is saved.
            Debug.LogError("Failed to parse level number from scene name: " + currentSceneName);
        }
    }
}

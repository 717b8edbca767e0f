/*
 * Clears all saved PlayerPrefs on Start and saves that empty state.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayerPrefsReset : MonoBehaviour
{
    private void Start()
    {
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
    }
}

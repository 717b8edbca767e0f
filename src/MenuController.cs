using UnityEngine;

public class MenuController : MonoBehaviour
{
    // Assign your menu panel or main panel in the inspector
    public GameObject menuPanel;

    // Set the menu to be not visible at the start of the game
    void Start()
    {
        menuPanel.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        // Check for the Escape key press
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Toggle the menu visibility
            menuPanel.SetActive(!menuPanel.activeSelf);
        }
    }
}

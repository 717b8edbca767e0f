using System.Linq;
using UnityEngine;

/// <summary>
/// Holds every brick in the level and decides whether a row may shift one step left or right.
/// </summary>
public class GameManager : MonoBehaviour
{
    public bool isMoving;
    public static GameManager instance;

    public GameObject[] bricks;
    public GameObject bricksParent;

    public bool HasDialogueStarted { get; set; }


    private void Awake() {
        // Singleton implementation
        if (instance == null)
        {
            instance = this;
        } 
        else if (instance != this) 
        {
            Destroy(gameObject);
        }

        // Create a list of all the bricks in the level        
        bricks = bricksParent.GetComponentsInChildren<Transform>()
            .Where(t => t != bricksParent.transform).Select(t => t.gameObject).ToArray();
    }

    // Bricks can only move once at a time so the player has time to see what is going on

    public bool CanMoveRight(int row, int buttonPosition)
    {
        // While a move is running no other move is allowed, so bricks move one at a time.
        if (isMoving)
        {
            return false;
        }

        // The sign of buttonPosition is dropped; a button at 4 or -4 gives a right edge at x = 3.
        int edgePosition = Mathf.Abs(buttonPosition) - 1; // as bricks move to the right, their position counts down to the left edge
        return CanMove(row, edgePosition);
    }

    public bool CanMoveLeft(int row, int buttonPosition)
    {
        if (isMoving)
        {
            return false;
        }

        // A button at 4 or -4 gives a left edge at x = -3.
        int edgePosition = -Mathf.Abs(buttonPosition) + 1; // as bricks move to the left, their position counts up to the right edge
        return CanMove(row, edgePosition);
    }

    private bool CanMove(int row, int edgePosition)
    {
        bool hasBricks = false;

        foreach (GameObject brick in bricks)
        {
            // Rows and columns are matched on world positions, so bricks must sit on whole-number
            // coordinates.
            if (Mathf.Approximately(brick.transform.position.y, row))
            {
                hasBricks = true;
                if (Mathf.Approximately(brick.transform.position.x, edgePosition))
                {
                    return false; // A brick already sits at the edge of this row
                }
            }
        }
        // A row with no bricks cannot move, even though nothing blocks its edge.
        return hasBricks;
    }
}

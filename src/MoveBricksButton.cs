using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Button that follows the cursor's row and, when clicked, slides every brick in that row one unit
/// left or right.
/// </summary>
public class MoveBricksButton : MonoBehaviour
{
    public float moveSpeed = 0.01f;
    public int maxRow = 4;
    public int minRow = 0;
    public bool isLeftButton;
    private Button button;
    public GameObject[] bricks;
    public MoveButtonSound moveButtonSound;
    private Camera mainCamera;
    public GameObject bricksParent;
    public DialogueManager dialogueManager;

  

    void Start()
    {   
        mainCamera = Camera.main; // Get the main camera
        button = GetComponent<Button>();

        // Get all the bricks in the scene (assumes all bricks are children of bricksParent)
        bricks = bricksParent.GetComponentsInChildren<Transform>()
                        .Where(t => t != bricksParent.transform)
                        .Select(t => t.gameObject)
                        .ToArray();
    }

    /// <summary>
    /// Each frame the button snaps to the cursor's row, clamped to minRow..maxRow, and is only
    /// interactable when GameManager allows a move from its column.
    /// </summary>
    void Update()
    {
        // Get the row that the mouse cursor is on
        int mouseRow = Mathf.Clamp(
            Mathf.RoundToInt(mainCamera.ScreenToWorldPoint(Input.mousePosition).y), 
            minRow, 
            maxRow
        );

        int currentColumn = Mathf.RoundToInt(transform.position.x);

        // Determine if the movement is valid
        bool canMove = isLeftButton ?
            GameManager.instance.CanMoveLeft(mouseRow, currentColumn) :
            GameManager.instance.CanMoveRight(mouseRow, currentColumn);

        button.interactable = canMove;

        // Update the button's position to the mouse cursor's row
        Vector3 newPosition = transform.position;
        newPosition.y = mouseRow;
        transform.position = newPosition;
    }

    public void OnButtonClick()
    {
        // The row comes from the button's own position, which Update snapped to the cursor row, so
        // the click acts on the row the player saw.
        int mouseRow = Mathf.RoundToInt(transform.position.y);
        int currentColumn = Mathf.RoundToInt(transform.position.x);

        // Check for valid movement before moving bricks
        bool isValidMovement = isLeftButton ?
            GameManager.instance.CanMoveLeft(mouseRow, currentColumn) :
            GameManager.instance.CanMoveRight(mouseRow, currentColumn);

        if (isValidMovement)
        {
            StartCoroutine(MoveBricks());
            moveButtonSound.PlayValidMovementSound();
        }
        else
        {
            moveButtonSound.PlayInvalidMovementSound();
        }

        //dialogue for level1
        if (SceneManager.GetActiveScene().name == "Level_1")
        {
            // The flag is set before the delayed call, so clicks during the 1.01 s wait cannot
            // schedule a second dialogue.
            if (!DialogueManager.isDialogueRunning && !GameManager.instance.HasDialogueStarted)
            {
                GameManager.instance.HasDialogueStarted = true;
                // Invoke finds the method by name, so this string must match StartDialogue.
                Invoke("StartDialogue", 1.01f);
            }  
        }    
    }

    void StartDialogue()
    {
        dialogueManager.InitiateDialogue();
    }

    IEnumerator MoveBricks()
    {
        // isMoving is cleared only after every brick in the row has arrived.
        GameManager.instance.isMoving = true;

        float moveDirection = isLeftButton ? -1 : 1;
        float targetRow = transform.position.y; // assuming the button is in the same row as the bricks to move

        List<GameObject> movingBricks = new List<GameObject>();
        List<Vector3> startPositions = new List<Vector3>();
        List<Vector3> targetPositions = new List<Vector3>();

        // Save the start positions and initialize the target positions
        foreach (var brick in bricks)
        {
            // Approximately tolerates small float drift in brick heights, so bricks still match
            // their row.
            if (Mathf.Approximately(brick.transform.position.y, targetRow))
            {
                movingBricks.Add(brick);
                startPositions.Add(brick.transform.position);
                // Targets are fixed once at the start, one unit away: x 3 becomes 2 for the left
                // button, 4 for the right.
                targetPositions.Add(brick.transform.position + new Vector3(moveDirection, 0, 0));
            }
        }

        // Continue moving the bricks until they all reach their target positions
        bool allBricksArrived = false;
        while (!allBricksArrived)
        {
            allBricksArrived = true;

            for (int i = 0; i < movingBricks.Count; i++)
            {
                movingBricks[i].transform.position = Vector3.MoveTowards(
                    movingBricks[i].transform.position, targetPositions[i], moveSpeed * Time.deltaTime
                );

                // MoveTowards lands exactly on the target once the remaining distance fits in one
                // step, so this loop ends.
                if (movingBricks[i].transform.position != targetPositions[i])
                {
                    allBricksArrived = false;
                }
            }

            // One step per frame of moveSpeed * deltaTime units; at the default 0.01, a one-unit
            // move takes 100 seconds.
            yield return null;
        }

        GameManager.instance.isMoving = false;
    }
}

using System.Collections;
using TeamUtility.IO;
using UnityEngine;

/// <summary>
/// Talking character that, while the player stands in its trigger, starts a dialog on Attack, faces
/// the player, focuses the camera and types out each line in turn.
/// </summary>
public class Dialog : MonoBehaviour
{
    #region Editor Variables

    [TextArea(2, 10)]
    [SerializeField] private string[] dialogText = null;

    [Header("Object Assignments")]
    [SerializeField] private GameObject uiIcon = null;
    [SerializeField] private Transform cameraTransform = null;

    #endregion

    #region Script Variables



    private Quaternion startingRotation;

    private CameraFollow camFollow;
    private UIManager ui;
    private PlayerMove player;

    #endregion

    #region Editable Variables

    [SerializeField] private float letterWaitTime = 0.01f; // The amount of time to wait until showing the next letter for the typing dialog effect.

    #endregion

    #region Main Methods

    private void Awake()
    {
        camFollow = Camera.main.GetComponent<CameraFollow>();
        ui = camFollow.GetComponent<UIManager>();

        startingRotation = transform.rotation;
    }

    private void Update()
    {
        Vector3 lookAt = camFollow.transform.position - uiIcon.transform.position;
        lookAt.y = 0;
        // Yaw-only billboard: the y component is zeroed so the icon turns toward the camera
        // without tilting; the factor 10 makes it close most of the gap within about a tenth of a
        // second.
        uiIcon.transform.rotation = Quaternion.Slerp(uiIcon.transform.rotation, Quaternion.LookRotation(lookAt), Time.deltaTime * 10);

        // Check that there is a player inside the dialog area, and then if the player presses the Attack button, then start the dialog.
        if (player && player.inDialogArea && InputManager.GetButtonDown("Attack", PlayerID.One) && !player.disableControl)
        {
            // disableControl is set by StartDialog, so once a dialog runs the !disableControl
            // check above keeps Attack from starting a second one.
            StartCoroutine(StartDialog(player));
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            player = other.GetComponent<PlayerMove>();
            player.inDialogArea = true;

            ui.ShowActivationPrompt("Press 'Attack' to speak");
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            // A running StartDialog keeps its own reference to the player.
            player = null;
            other.GetComponent<PlayerMove>().inDialogArea = false;
            ui.HideActivationPrompt();
        }
    }

    private IEnumerator StartDialog(PlayerMove player)
    {
        player.disableControl = true;
        GameManager.instance.canPause = false;

        ui.HideActivationPrompt();
        uiIcon.SetActive(false);

        // The object should rotate to face the player
        Vector3 playerPosition = player.transform.position;
        // Matching heights keeps LookAt to a rotation about the vertical axis, so neither
        // character tips up or down.
        playerPosition.y = transform.position.y;
        transform.LookAt(playerPosition);

        Vector3 NPCPosition = transform.position;
        NPCPosition.y = player.transform.position.y;
        player.transform.LookAt(NPCPosition);

        // Set up the camera so it focuses in on the object
        camFollow.SetOverridePosition(cameraTransform, 8);

        ui.ShowDialogWindow();
        // This pause lets the window and camera settle before typing starts.
        yield return new WaitForSeconds(0.5f);

        // Show the text for the dialog using the ShowDialog() coroutine.
        if (dialogText.Length > 0)
        {
            // Each line waits for its own ShowDialog to finish, so lines appear strictly one after
            // another; an empty array skips straight to closing.
            foreach (string line in dialogText)
            {
                yield return StartCoroutine(ShowDialog(line));
            }
        }

        ui.HideDialogWindow();

        // Return the camera to the player and restore the object's rotation
        camFollow.camPositionOverride = false;
        transform.rotation = startingRotation;

        // Control and pausing come back only after this delay, so the Attack press is not read
        // again while the camera is still moving back.
        yield return new WaitForSeconds(0.5f);

        player.disableControl = false;
        GameManager.instance.canPause = true;

        uiIcon.SetActive(true);
        ui.ShowActivationPrompt("Press 'Attack' to speak");
    }

    /// <summary>
    /// Display the dialog window, having it rapidly type out the letters of the text character by character.
    /// </summary>
    private IEnumerator ShowDialog(string text)
    {
        // Typing is driven by the UI; this loop only reads Jump to skip ahead or advance.
        ui.UpdateDialogMessage(text, letterWaitTime);

        // Runs until Jump is pressed after typing has finished; there is no timeout.
        while (true)
        {
            if (InputManager.GetButtonDown("Jump", PlayerID.One))
            {
                if (ui.finishedTypingDialog)
                { // Wait until all the letters have been fully typed to progress to the next dialog, or end the dialog if there are no more lines of dialog
                    // The short wait moves past the frame of the Jump press so the next ShowDialog
                    // does not read the same press.
                    yield return new WaitForSeconds(0.02f);
                    yield break;
                }
                else // Show the full text for the message instantly if the player presses Jump while the letters are still typing out.
                {
                    ui.ShowFullDialogMessage(text);
                    yield return new WaitForSeconds(0.02f);
                }
            }

            yield return null;
        }
    }

    #endregion
}

using PathologicalGames;
using System.Collections;
using TeamUtility.IO;
using UnityEngine;

/// <summary>
/// Trade dialog: after optional intro lines it offers a yes/no choice and, if enough coins are
/// held, takes coinsNeeded and spawns one crystal above the player; it trades only once per
/// instance.
/// </summary>
public class Dialog_Coin : MonoBehaviour
{
    #region Editor Variables

    [Header("Coin Configuration")]
    [SerializeField] private int coinsNeeded = 50;

    [TextArea(2, 10)]
    [SerializeField] private string[] preDialogText = null;
    [Header("Dialog Variables")]
    [SerializeField] private float letterWaitTime = 0.01f; // The amount of time to wait until showing the next letter for the typing dialog effect.

    [SerializeField] private string dialogYesText = null;
    [SerializeField] private string dialogNoText = null;

    [TextArea(2, 10)]
    [SerializeField] private string yesDialogText = null;
    [TextArea(2, 10)]
    [SerializeField] private string spawnCrystalDialogText = null;
    [SerializeField] [TextArea(2, 10)] private string noDialogText = null;
    [TextArea(2, 10)]
    [SerializeField] private string notEnoughDialogText = null;
    [TextArea(2, 10)]
    [SerializeField] private string alreadyExchangedDialogText = null;
    /// <summary>
    /// Not serialized and never reset here, so it lasts only for this object's lifetime.
    /// </summary>
    private bool alreadyExchanged = false;

    /// <summary>
    /// Written by ShowDialogChoices and read in StartDialog; reset at the end so a later talk does
    /// not inherit a previous yes.
    /// </summary>
    private bool choseYes = false;

    [Header("Object Assignments")]
    [SerializeField] private GameObject uiIcon = null;
    [SerializeField] private Transform cameraTransform = null;
    [SerializeField] private GameObject coinExchangeParticles = null;
    [SerializeField] private AudioClip coinExchangeSound = null;

    #endregion

    #region Script Variables



    private Quaternion startingRotation;

    [Header("Coin Crystal")]
    [SerializeField] private GameObject coinCrystal = null;
    [SerializeField] private GameObject crystalSpawnParticles = null;
    [SerializeField] private AudioClip crystalSpawnSound = null;
    private CameraFollow camFollow;
    private UIManager ui;
    private PlayerMove player;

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
        uiIcon.transform.rotation = Quaternion.Slerp(uiIcon.transform.rotation, Quaternion.LookRotation(lookAt), Time.deltaTime * 10);

        // Check that there is a player inside the dialog area, and then if the player presses the Attack button, then start the dialog.
        if (player && player.inDialogArea && InputManager.GetButtonDown("Attack", PlayerID.One) && !player.disableControl)
        {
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
            player = null;
            other.GetComponent<PlayerMove>().inDialogArea = false;
            ui.HideActivationPrompt();
        }
    }

    /// <summary>
    /// Handle the dialog and reward system.
    /// </summary>
    private IEnumerator StartDialog(PlayerMove player)
    {
        player.disableControl = true;
        GameManager.instance.canPause = false;

        ui.HideActivationPrompt();
        uiIcon.SetActive(false);

        // The object should rotate to face the player
        Vector3 playerPosition = player.transform.position;
        playerPosition.y = transform.position.y;
        transform.LookAt(playerPosition);

        Vector3 NPCPosition = transform.position;
        NPCPosition.y = player.transform.position.y;
        player.transform.LookAt(NPCPosition);

        // Set up the camera so it focuses in on the object
        camFollow.SetOverridePosition(cameraTransform, 8);

        ui.ShowDialogWindow();
        yield return new WaitForSeconds(0.5f);

        // If player already exchanged the coins for the crystal, then tell them it's already done instead.
        if (alreadyExchanged)
        {
            // A finished trade only shows this line and skips the choice and the coin check.
            yield return StartCoroutine(ShowDialog(alreadyExchangedDialogText));
        }
        else
        {
            // Show the text for the dialog using the ShowDialog() coroutine.
            if (preDialogText.Length > 0)
            {
                foreach (string line in preDialogText)
                {
                    yield return StartCoroutine(ShowDialog(line));
                }
            }

            // The choice result comes back through choseYes, because a coroutine cannot return a
            // value.
            yield return StartCoroutine(ShowDialogChoices());
            ui.HideDialogChoices();

            // If player chose yes, exchange coins.
            if (choseYes)
            {
                // Coins are checked only after the choice, so declining never needs them; with
                // exactly coinsNeeded, e.g. 50 of 50, the trade goes ahead and leaves 0.
                if (GameManager.instance.currentCoins >= coinsNeeded)
                {
                    yield return StartCoroutine(ShowDialog(yesDialogText));
                    // Coins are taken only after the yes line has been read, so both the deduction
                    // and the alreadyExchanged flag come only after the player advances it.
                    GameManager.instance.currentCoins -= coinsNeeded;
                    alreadyExchanged = true;

                    // sound & particle on player
                    if (coinExchangeSound)
                    {
                        SoundManager.PlaySFX(coinExchangeSound, false, 0, SoundManager.GetVolumeSFX() * 1, 1, player.transform.position, null, SoundDuckingSetting.DoNotDuck, 0, 1);
                    }

                    if (coinExchangeParticles)
                    {
                        Transform coinParticleEffectInstance = PoolManager.Pools["PoolManager"].Spawn(coinExchangeParticles.transform, player.transform.position, Quaternion.Euler(new Vector3(-90, 0, 0)));
                        // Returned to the pool a second after one cycle of the particle system;
                        // the spawned prefab must have a ParticleSystem.
                        PoolManager.Pools["PoolManager"].Despawn(coinParticleEffectInstance, coinParticleEffectInstance.GetComponent<ParticleSystem>().duration + 1);
                    }

                    // Gap between the coin effect and the crystal appearing.
                    yield return new WaitForSeconds(1.5f);

                    // spawn crystal over player with some particle and sound
                    Vector3 crystalSpawnPos = player.transform.position;
                    // Four units above the player's position at this moment, which can differ from
                    // the position when the dialog began.
                    crystalSpawnPos.y += 4;
                    // Spawned with the character's facing; coinCrystal must be assigned, since
                    // only the sound and particles are checked for null.
                    GameObject crystal = Instantiate(coinCrystal, crystalSpawnPos, transform.rotation);
                    crystal.name = "Crystal (Coin)";

                    // play sound here
                    if (crystalSpawnSound)
                    {
                        SoundManager.PlaySFX(crystalSpawnSound, false, 0, SoundManager.GetVolumeSFX() * 1, 1, crystalSpawnPos, null, SoundDuckingSetting.DoNotDuck, 0, 1);
                    }

                    // spawn particles
                    if (crystalSpawnParticles)
                    {
                        Transform crystalParticleEffectInstance = PoolManager.Pools["PoolManager"].Spawn(crystalSpawnParticles.transform, crystalSpawnPos, Quaternion.identity);
                        // A fixed 4 seconds, unlike the coin effect, which follows the particle
                        // duration.
                        PoolManager.Pools["PoolManager"].Despawn(crystalParticleEffectInstance, 4);
                    }

                    yield return new WaitForSeconds(2);

                    yield return StartCoroutine(ShowDialog(spawnCrystalDialogText));
                }
                else
                {
                    yield return StartCoroutine(ShowDialog(notEnoughDialogText));
                }
            }
            else // Show decline dialog
            {
                yield return StartCoroutine(ShowDialog(noDialogText));
            }
        }

        // After the dialog is over, hide the window, return the camera to focus on the player
        yield return new WaitForSeconds(0.5f);
        ui.HideDialogWindow();

        // Return the camera to the player and restore the object's rotation
        camFollow.camPositionOverride = false;
        transform.rotation = startingRotation;

        yield return new WaitForSeconds(0.5f);

        player.disableControl = false;
        GameManager.instance.canPause = true;

        uiIcon.SetActive(true);
        ui.ShowActivationPrompt("Press 'Attack' to speak");
        // Cleared last so the next talk starts from no.
        choseYes = false;
    }

    /// <summary>
    /// Display the dialog window, having it rapidly type out the letters of the text character by character.
    /// </summary>
    private IEnumerator ShowDialog(string text)
    {
        // Typing is driven by the UI; this loop only reads Jump to skip ahead or advance.
        ui.UpdateDialogMessage(text, letterWaitTime);

        while (true)
        {
            if (InputManager.GetButtonDown("Jump", PlayerID.One))
            {
                if (ui.finishedTypingDialog)
                { // Wait until all the letters have been fully typed to progress to the next dialog, or end the dialog if there are no more lines of dialog
                    // The short wait moves past the frame of the Jump press so the following step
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

    /// <summary>
    /// Waits for Jump (yes) or Attack (no) and stores the answer in choseYes; it has no default and
    /// no timeout.
    /// </summary>
    private IEnumerator ShowDialogChoices()
    {
        ui.ShowDialogChoices(dialogYesText, dialogNoText);

        // This delay stops the Jump that closed the previous line from also picking yes.
        yield return new WaitForSeconds(0.5f);

        while (true)
        {
            if (InputManager.GetButtonDown("Jump", PlayerID.One))
            {
                // If both buttons go down in the same frame, Jump is checked first and wins.
                choseYes = true;
                yield return new WaitForSeconds(0.02f);
                yield break;
            }
            else if (InputManager.GetButtonDown("Attack", PlayerID.One))
            {
                choseYes = false;
                // The wait moves past the Attack frame so Update does not restart the dialog,
                // though disableControl also blocks that until the end.
                yield return new WaitForSeconds(0.02f);
                yield break;
            }

            yield return null;
        }
    }


    #endregion
}

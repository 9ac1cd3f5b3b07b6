using PathologicalGames;
using System.Collections;
using TeamUtility.IO;
using UnityEngine;

/// <summary>
/// Same trade as Dialog_Coin but paid from platinumCoins; it spawns a crystal with the same name
/// and trades only once per instance.
/// </summary>
public class Dialog_Coin_Platinum : MonoBehaviour
{
    #region Editor Variables

    [Header("Coin Configuration")]
    [SerializeField] private int platinumCoinsNeeded = 5;

    [SerializeField] [TextArea(2, 10)] private string[] preDialogText = null; // The text to display when starting the dialog.
    [Header("Dialog Variables")]
    [SerializeField] private float letterWaitTime = 0.01f; // The amount of time to wait until showing the next letter for the typing dialog effect.

    [SerializeField] private string dialogYesText = null;
    [SerializeField] private string dialogNoText = null;

    [TextArea(2, 10)] [SerializeField] private string yesDialogText = null;
    [TextArea(2, 10)] [SerializeField] private string spawnCrystalDialogText = null;

    [SerializeField] [TextArea(2, 10)] private string noDialogText = null;

    [TextArea(2, 10)] [SerializeField] private string notEnoughDialogText = null;
    [TextArea(2, 10)] [SerializeField] private string alreadyExchangedDialogText = null;

    /// <summary>
    /// Not serialized and never reset here, so the single trade lasts only for this object's
    /// lifetime.
    /// </summary>
    private bool alreadyExchanged = false;
    /// <summary>
    /// Written by ShowDialogChoices and read in StartDialog; reset when the dialog closes.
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
                // With exactly platinumCoinsNeeded, e.g. 5 of 5, the trade goes ahead and leaves
                // 0.
                if (GameManager.instance.platinumCoins >= platinumCoinsNeeded)
                {
                    yield return StartCoroutine(ShowDialog(yesDialogText));
                    // Deducted only after the yes line has been read, together with setting
                    // alreadyExchanged.
                    GameManager.instance.platinumCoins -= platinumCoinsNeeded;
                    alreadyExchanged = true;

                    // sound & particle on player
                    if (coinExchangeSound)
                    {
                        SoundManager.PlaySFX(coinExchangeSound, false, 0, SoundManager.GetVolumeSFX() * 1, 1, player.transform.position, null, SoundDuckingSetting.DoNotDuck, 0, 1);
                    }

                    if (coinExchangeParticles)
                    {
                        Transform coinParticleEffectInstance = PoolManager.Pools["PoolManager"].Spawn(coinExchangeParticles.transform, player.transform.position, Quaternion.Euler(new Vector3(-90, 0, 0)));
                        // Returned to the pool one second after the particle duration; the prefab
                        // must carry a ParticleSystem.
                        PoolManager.Pools["PoolManager"].Despawn(coinParticleEffectInstance, coinParticleEffectInstance.GetComponent<ParticleSystem>().duration + 1);
                    }

                    yield return new WaitForSeconds(1.5f);

                    // spawn crystal over player with some particle and sound
                    Vector3 crystalSpawnPos = player.transform.position;
                    // Four units above where the player stands at this point.
                    crystalSpawnPos.y += 4;
                    // coinCrystal must be assigned; only the sound and particles are checked for
                    // null.
                    GameObject crystal = Instantiate(coinCrystal, crystalSpawnPos, transform.rotation);
                    // The same name as the normal coin crystal, so anything finding it by name
                    // cannot tell the two apart.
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
                        // A fixed 4 seconds before the effect returns to the pool.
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
                    // The short wait moves past the frame of the Jump press so the next step does
                    // not read the same press.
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
    /// Waits for Jump (yes) or Attack (no), with no default and no timeout.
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
                // Jump is checked first, so it wins if both buttons go down in the same frame.
                choseYes = true;
                yield return new WaitForSeconds(0.02f);
                yield break;
            }
            else if (InputManager.GetButtonDown("Attack", PlayerID.One))
            {
                choseYes = false;
                yield return new WaitForSeconds(0.02f);
                yield break;
            }

            yield return null;
        }
    }

    #endregion
}

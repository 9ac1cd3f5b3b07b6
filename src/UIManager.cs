using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the activation prompt, and the dialog window with its typed message and yes/no choices
/// </summary>
public class UIManager : MonoBehaviour
{
	[Header("Activation Prompt")]
	[SerializeField]
	private Text activationPrompt;

	[Header("Dialog Window")]
	[SerializeField]
	private GameObject dialogWindow;
	[SerializeField]
	private Text dialogMessage;
	[SerializeField]
	private GameObject dialogChoices;
	[SerializeField]
	private Text dialogYesChoice;
	[SerializeField]
	private Text dialogNoChoice;

	[HideInInspector]
	public bool finishedTypingDialog;

	private IEnumerator typing;

	public void ShowActivationPrompt(string text)
	{
		activationPrompt.text = text;
		activationPrompt.gameObject.SetActive(true);
	}

	public void HideActivationPrompt()
	{
		activationPrompt.gameObject.SetActive(false);
	}

	public void ShowDialogWindow()
	{
		dialogWindow.SetActive(true);
	}

	public void HideDialogWindow()
	{
		dialogWindow.SetActive(false);
	}

	/// <summary>
	/// Types the text into the dialog window one letter each letterWaitTime
	/// </summary>
	public void UpdateDialogMessage(string text, float letterWaitTime)
	{
		typing = TypeDialogMessage(text, letterWaitTime);
		StartCoroutine(typing);
	}

	/// <summary>
	/// Stops the typing and shows the whole text at once
	/// </summary>
	public void ShowFullDialogMessage(string text)
	{
		StopCoroutine(typing);
		dialogMessage.text = text;
		finishedTypingDialog = true;
	}

	private IEnumerator TypeDialogMessage(string text, float letterWaitTime)
	{
		finishedTypingDialog = false;
		dialogMessage.text = "";

		foreach(char letter in text)
		{
			yield return new WaitForSeconds(letterWaitTime);
			dialogMessage.text += letter;
		}

		finishedTypingDialog = true;
	}

	public void ShowDialogChoices(string yesText, string noText)
	{
		dialogYesChoice.text = yesText;
		dialogNoChoice.text = noText;
		dialogChoices.SetActive(true);
	}

	public void HideDialogChoices()
	{
		dialogChoices.SetActive(false);
	}
}

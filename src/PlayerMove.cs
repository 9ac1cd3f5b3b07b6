using System.Collections;
using TeamUtility.IO;
using UnityEngine;

/// <summary>
/// Moves the Player on the ground plane with the Horizontal and Vertical axes and starts a short attack on the Attack button
/// </summary>
public class PlayerMove : MonoBehaviour
{
	public int attackDamage = 1;
	[SerializeField]
	private float moveSpeed = 6;
	[SerializeField]
	private float attackTime = 0.25f;		// How long the attack box can hit after Attack is pressed

	[HideInInspector]
	public bool attacking;
	[HideInInspector]
	public bool disableControl;
	[HideInInspector]
	public bool inDialogArea;				// Set by the dialogs, where Attack speaks instead

	private void Update()
	{
		if(disableControl)
			return;

		Vector3 move = new Vector3(InputManager.GetAxis("Horizontal", PlayerID.One), 0, InputManager.GetAxis("Vertical", PlayerID.One));
		if(move.magnitude > 0)
		{
			transform.position += move * moveSpeed * Time.deltaTime;
			transform.rotation = Quaternion.LookRotation(move);
		}

		if(!inDialogArea && !attacking && InputManager.GetButtonDown("Attack", PlayerID.One))
			StartCoroutine(Attack());
	}

	private IEnumerator Attack()
	{
		attacking = true;
		yield return new WaitForSeconds(attackTime);
		attacking = false;
	}
}

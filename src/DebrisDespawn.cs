using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DebrisDespawn : MonoBehaviour
{
	[SerializeField]
	private float waitTime = 5;

	private void Awake()
	{
		// Counts from creation, so pooled reuse does not restart it.
		StartCoroutine(CallDespawn());
	}

	// Scale down the debris and destroy it after a period of time
	private IEnumerator CallDespawn()
	{
		yield return new WaitForSeconds(waitTime);
		LeanTween.scale(gameObject, Vector3.zero, 0.5f);
		// Matches the 0.5-second tween, so destruction happens once the scale reaches zero.
		yield return new WaitForSeconds(0.5f);
		Destroy(this.gameObject);
	}
}

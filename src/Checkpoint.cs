using UnityEngine;

/// <summary>
/// Checkpoint script that, when the Player hits it, saves the Player's position in the Health component so they respawn there when they die
/// </summary>
public class Checkpoint : MonoBehaviour
{
	private Health playerHealth;

	private void Awake()
	{
		// The player's Health is looked up once here.
		playerHealth = GameObject.FindGameObjectWithTag("Player").GetComponent<Health>();
		GetComponent<Collider>().isTrigger = true;
	}

	private void OnTriggerEnter(Collider other)
	{
		// Whichever checkpoint was entered last wins, including an earlier one revisited.
		if(other.CompareTag("Player") && playerHealth)
			playerHealth.respawnPos = this.transform.position;
	}
}

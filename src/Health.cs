using System.Collections;
using UnityEngine;

/// <summary>
/// Health of the Player, enemies and breakable objects. It flashes for a short time after each hit, and at 0 the Player
/// respawns at the last checkpoint while anything else is destroyed, leaving its broken version in its place if it has one
/// </summary>
public class Health : MonoBehaviour
{
	public int currentHealth = 1;
	public bool groundPoundOnly;				// Only a ground pound damages it; attacks just push it
	[SerializeField]
	private GameObject brokenPrefab;			// Spawned in its place when destroyed
	[SerializeField]
	private float flashTime = 1;

	[HideInInspector]
	public bool flashing;						// No damage is taken while flashing
	[HideInInspector]
	public Vector3 respawnPos;

	private int startingHealth;
	private int lastHealth;

	private void Awake()
	{
		startingHealth = lastHealth = currentHealth;
		respawnPos = transform.position;
	}

	/// <summary>
	/// currentHealth is lowered directly by DealDamage, so a drop is noticed here
	/// </summary>
	private void Update()
	{
		if(currentHealth < lastHealth)
			StartCoroutine(Flash());

		if(currentHealth <= 0)
		{
			if(CompareTag("Player"))
			{
				transform.position = respawnPos;
				currentHealth = startingHealth;
			}
			else
			{
				if(brokenPrefab)
					Instantiate(brokenPrefab, transform.position, transform.rotation);
				Destroy(gameObject);
			}
		}
		lastHealth = currentHealth;
	}

	private IEnumerator Flash()
	{
		flashing = true;
		yield return new WaitForSeconds(flashTime);
		flashing = false;
	}
}

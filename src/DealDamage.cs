using UnityEngine;

/// <summary>
/// This script handles dealing damage to enemies or breakable objects, as well as pushing them whenever an attack collider collides with them
/// </summary>
public class DealDamage : MonoBehaviour
{
	private Health health;					// Quick check if this is an enemy prefab and what it's health script is (if it's not null)

	/// <summary>
	/// Deals damage, or at least triggers another script that handles receiving damage, as well as pushing the damagee away from the damager
	/// </summary>
	/// <param name="victim">The object receiving damage</param>
	/// <param name="dmg">How much damage to deal</param>
	/// <param name="pushHeight">How high value the damagee is pushed up when hit by an attack</param>
	/// <param name="pushForce">How strong the X and Z value of how much the damagee is pushed away when hit by an attack</param>
	public void Attack(GameObject victim, int dmg, float pushHeight, float pushForce)
	{
		health = victim.GetComponentInParent<Health>();

		Vector3 direction = victim.transform.position - transform.position;
		direction.y = 0;
		// Flattened, then given a small fixed lift of pushHeight * 0.1 before normalising. With a
		// 2-unit gap and pushHeight 3 the push stays mostly horizontal.
		direction.y = (pushHeight * 0.1f);

		if (victim.GetComponent<Rigidbody>() && !victim.GetComponent<Rigidbody>().isKinematic)
		{
			// Velocity is cleared so every hit pushes the same however the victim was moving.
			// VelocityChange ignores mass.
			victim.GetComponent<Rigidbody> ().velocity = Vector3.zero;
			victim.GetComponent<Rigidbody> ().AddForce (direction.normalized * pushForce, ForceMode.VelocityChange);
			victim.GetComponent<Rigidbody> ().AddForce (Vector3.up * pushHeight, ForceMode.VelocityChange);
		}
		
		// Kinematic bodies are not pushed but can still be damaged. A dmg of 0 only pushes.
		if (health && !health.flashing)
			health.currentHealth -= dmg;
	}
}

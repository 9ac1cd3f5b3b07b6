/*
 * Turns this trigger collider into the player's attack hitbox. While the parent PlayerMove reports
 * an attack, it checks the bodies inside the trigger on every physics step and shakes the camera.
 * It passes enemies and breakable objects to DealDamage to be pushed and damaged, and a coroutine
 * flag limits pooled hit particles to one burst per half second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;

[RequireComponent(typeof(DealDamage))]
public class AttackBoxTrigger : MonoBehaviour
{
	public GameObject attackHitParticles;

	private DealDamage attackDamage;
	private PlayerMove playerMove;
	private CameraFollow camFollow;

	public float enemyPushForce = 35;		// How strong Player pushes Enemies
	public float enemyPushHeight = 3;		// How high Player pushes Enemies
	public float otherPushForce = 5;		// How strong Player pushes other objects
	public float otherPushHeight = 2;		// How high Player pushes other objects

	private bool canSpawnParticles = true;

	private void Awake()
	{
		attackDamage = GetComponent<DealDamage>();
		playerMove = GetComponentInParent<PlayerMove>();
		camFollow = Camera.main.GetComponent<CameraFollow>();
		GetComponent<Collider>().isTrigger = true;
	}

	private void OnTriggerStay(Collider other)
	{
		// This runs on every physics step that a body stays inside, so it can hit the same target
		// again. Only tagged objects with a Rigidbody count, and the player and coins are left
		// out.
		if(playerMove.attacking && other.GetComponent<Rigidbody>() && !other.CompareTag("Player") && !other.CompareTag("Coin") && !other.CompareTag("Untagged"))
		{
			if(other.CompareTag("Enemy"))
			{
				// Enemies still flashing from a recent hit are skipped, which keeps the repeated
				// checks from stacking damage.
				if(!other.GetComponentInParent<Health>().flashing)
				{
					camFollow.CameraShake(0.35f, 0.125f);
					if(canSpawnParticles && attackHitParticles)
						SpawnHitParticles();
					attackDamage.Attack(other.gameObject, playerMove.attackDamage, enemyPushHeight, enemyPushForce);
				}
			}
			else if(other.CompareTag("Breakable") && other.GetComponent<Health>())        // All other breakable objects
			{
				camFollow.CameraShake(0.15f, 0.125f);
				// Objects marked ground-pound-only are pushed but take zero damage.
				if(other.GetComponent<Health>().groundPoundOnly)
					attackDamage.Attack(other.gameObject, 0, otherPushHeight, otherPushForce);
				else
					attackDamage.Attack(other.gameObject, playerMove.attackDamage, otherPushHeight, otherPushForce);
			}
		}
	}

	public void SpawnHitParticles()
	{
		Transform particles = PoolManager.Pools["PoolManager"].Spawn(attackHitParticles.transform, transform.position + transform.forward, transform.rotation);
		// The instance goes back to the pool once its particle duration has passed.
		PoolManager.Pools["PoolManager"].Despawn(particles, particles.GetComponent<ParticleSystem>().duration);
		StartCoroutine(ParticlesTimer());
	}

	private IEnumerator ParticlesTimer()
	{
		canSpawnParticles = false;
		yield return new WaitForSeconds(0.5f);
		canSpawnParticles = true;
	}

	private void OnEnable()
	{
		canSpawnParticles = true;
	}

	/// <summary>
	/// StopAllCoroutines can stop ParticlesTimer before it resets the flag, so the flag is reset
	/// here.
	/// </summary>
	private void OnDisable()
	{
		canSpawnParticles = true;
		StopAllCoroutines();
	}
}

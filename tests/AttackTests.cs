/*
 * Checks that an attack hurts and pushes whatever it hits: enemies, crates and stone, driven by
 * the same typed input a player gives. Each test builds the scene, moves the player into reach
 * with timed axis commands, presses Attack and reads health, Rigidbody velocity and the objects
 * left in the scene. The later tests cover the spawned wreckage, repeat hits on flashing enemies,
 * and respawning at the last checkpoint.
 */
using UnityEngine;
using Xunit;
using static Game;

public class AttackTests
{
	[Fact]
	public void AttackHurtsAndPushesTheEnemyWithSparksUntilItIsGone()
	{
		Scene s = Play("Vertical 1; wait 0.2; Vertical 0; Attack; wait 0.05");
		// One hit should lower the enemy's health by the player's attackDamage from a starting
		// value of 2.
		Assert.Equal(2 - s.player.GetComponent<PlayerMove>().attackDamage, s.enemy.GetComponent<Health>().currentHealth);
		Vector3 push = s.enemy.GetComponent<Rigidbody>().velocity;
		// An enemy is thrown hard forward along z (more than 30) and upward (more than 3), much
		// harder than a crate.
		Assert.True(push.z > 30 && push.y > 3, $"push {push}");
		Assert.Single(Named("Hit Particles(Clone)"));
		Assert.Equal(3, s.player.GetComponent<Health>().currentHealth);

		// The 1.2 s wait lets the second hit land; hits 0.3 s apart don't hurt, as a later test
		// shows.
		s.Command("wait 1.2; Attack; wait 0.05");
		// Unity's overloaded bool is false once the GameObject is destroyed, so this shows the
		// second hit destroyed the enemy.
		Assert.False(s.enemy);
		s.Command("wait 1");
		Assert.Empty(Named("Hit Particles(Clone)"));
	}

	[Fact]
	public void EnemyWithItsHealthOnAParentIsHurtToo()
	{
		// The scene's own enemy is switched off, so the new Health-on-parent enemy is the only
		// target in reach.
		Scene s = Scene.Build();
		s.enemy.SetActive(false);
		Health health = new GameObject("Enemy").AddComponent<Health>();
		GameObject body = new GameObject("Enemy Body") { tag = "Enemy" };
		body.AddComponent<Collider>();
		body.AddComponent<Rigidbody>();
		body.transform.parent = health.transform;
		body.transform.position = new Vector3(0, 0, 3);
		s.Command("Vertical 1; wait 0.2; Vertical 0; Attack; wait 0.05");
		Assert.False(health);
	}

	[Fact]
	public void BreakableIsPushedGentlyAndLeavesItsBrokenVersion()
	{
		// Moving right for 0.35 s brings the player within reach of the crate, which should drop
		// from 2 to 1 health.
		Scene s = Play("Horizontal 1; wait 0.35; Horizontal 0; Attack; wait 0.05");
		Assert.Equal(1, s.crate.GetComponent<Health>().currentHealth);
		Vector3 push = s.crate.GetComponent<Rigidbody>().velocity;
		// A crate gets a soft push: x between 0 and 5, with some lift above 2.
		Assert.True(push.x > 0 && push.x < 5 && push.y > 2, $"push {push}");

		s.Command("wait 1.05; Attack; wait 0.05");
		Assert.False(s.crate);
		Assert.Single(Named("Broken Crate(Clone)"));
	}

	[Fact]
	public void BrokenVersionThrowsItsPiecesOutwardAndGoes()
	{
		// Console output is captured so the crate's sound line can be checked; the assembly turns
		// off test parallelism, so no other test writes to it meanwhile.
		var output = new System.IO.StringWriter();
		System.Console.SetOut(output);
		Scene s = Play(BreakCrate);
		GameObject[] pieces = Named("Debris");
		Assert.Equal(2, pieces.Length);
		foreach(GameObject piece in pieces)
		{
			// Debris is unparented, so it outlives the Broken Crate object that spawned it.
			Assert.Null(piece.transform.parent);
			Rigidbody body = piece.GetComponent<Rigidbody>();
			// Each piece flies out from the break point (4, 0, 0) at twice its offset: a piece at
			// (4.5, 0, 0) should move at (1, 0, 0).
			Near((piece.transform.position - new Vector3(4, 0, 0)) * 2, body.velocity);
			Assert.True(body.angularVelocity.magnitude > 0);
		}
		Assert.Contains("sound: crate breaks at (4.00, 0.00, 0.00)", output.ToString());
		s.Command("wait 1");
		Assert.Empty(Named("Broken Crate(Clone)"));
		Assert.Equal(2, Named("Debris").Length);
	}

	[Fact]
	public void DebrisShrinksAwayAfterItsWait()
	{
		Scene s = Play(BreakCrate);
		GameObject piece = Named("Debris")[0];
		// Debris starts to shrink after its wait: 2.2 s after the break its scale is between 0.2
		// and 0.8, and by 2.5 s it is gone.
		s.Command("wait 2.2");
		Assert.InRange(piece.transform.localScale.x, 0.2f, 0.8f);
		s.Command("wait 0.3");
		Assert.False(piece);
	}

	[Fact]
	public void FlashingEnemyTakesNoRepeatHitAndSparksComeOnceAHalfSecond()
	{
		Scene s = Scene.Build();
		// A copy placed 0.5 to the side is also within reach, so one swing hits two enemies.
		GameObject second = Object.Instantiate(s.enemy, new Vector3(0.5f, 0, 3), Quaternion.identity);
		s.Command("Vertical 1; wait 0.2; Vertical 0; Attack; wait 0.3; Attack; wait 0.3");
		// Each enemy loses only 1 health, since the second swing 0.3 s later finds both still
		// flashing.
		Assert.Equal(1, s.enemy.GetComponent<Health>().currentHealth);
		Assert.Equal(1, second.GetComponent<Health>().currentHealth);
		// Two enemies hit on the same swing still give only one spark effect.
		Assert.Single(Named("Hit Particles(Clone)"));
	}

	[Fact]
	public void GroundPoundOnlyBreakableIsPushedButUnharmed()
	{
		// Moving left reaches the stone, which a normal attack pushes toward -x without lowering
		// its health.
		Scene s = Play("Horizontal -1; wait 0.35; Horizontal 0; Attack; wait 0.1");
		Assert.Equal(1, s.stone.GetComponent<Health>().currentHealth);
		Assert.True(s.stone.GetComponent<Rigidbody>().velocity.x < 0);
	}

	[Fact]
	public void PlayerComesBackToTheLastCheckpoint()
	{
		// Walking forward for 1.4 s passes the checkpoint, which should become the Health's
		// respawnPos.
		Scene s = Play("Vertical 1; wait 1.4; Vertical 0; wait 0.05");
		Health health = s.player.GetComponent<Health>();
		Assert.Equal(s.checkpoint.transform.position, health.respawnPos);

		s.Command("Vertical 1; wait 0.5; Vertical 0; wait 0.05");
		// Zero health sends the player back to the checkpoint at full health (3) within one short
		// wait.
		health.currentHealth = 0;
		s.Command("wait 0.05");
		Assert.Equal(s.checkpoint.transform.position, s.player.transform.position);
		Assert.Equal(3, health.currentHealth);
	}
}

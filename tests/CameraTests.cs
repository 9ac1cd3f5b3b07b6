/*
 * Checks the camera's follow, orbit, pitch limits, snap, locked rotation, wall pull-in, shake and
 * underwater blur through CameraX, CameraY and CameraSnap input. The rest offset is (0, 3.5, -7)
 * from the player, and the other checks are measured against it.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using Xunit;
using static Game;

public class CameraTests
{
	[Fact]
	public void CameraFollowsOrbitsAndShakes()
	{
		Scene s = Play("Vertical 1; wait 0.5; Vertical 0; wait 2");
		Transform camera = s.mainCamera.transform, player = s.player.transform;
		Near(player.position + new Vector3(0, 3.5f, -7), camera.position);
		Near((player.position - camera.position).normalized, camera.forward);

		s.Command("CameraX 1; wait 0.5; CameraX 0; wait 2");
		Vector3 offset = camera.position - player.position;
		// Holding CameraX for 0.5 s orbits 25 degrees: the offset becomes (7·sin 25°, 3.5, −7·cos
		// 25°) ≈ (2.96, 3.5, −6.34).
		Near(new Vector3(7 * System.MathF.Sin(25 * Mathf.Deg2Rad), 3.5f, -7 * System.MathF.Cos(25 * Mathf.Deg2Rad)), offset);

		Vector3 still = camera.position;
		s.mainCamera.GetComponent<CameraFollow>().CameraShake(0.35f, 0.125f);
		s.Command("wait 0.02");
		// A shake moves the camera by at most 0.35 within 0.02 s, and after 1 s it settles back
		// where it started.
		Assert.InRange((camera.position - still).magnitude, 1e-4f, 0.35f);
		s.Command("wait 1");
		Near(still, camera.position);
	}

	[Fact]
	public void PitchIsHeldWithinItsLimits()
	{
		Scene s = Play("CameraY 1; wait 2; CameraY 0; wait 2");
		float Pitch() => Elevation(s.mainCamera.transform.position - s.player.transform.position);
		// The rest elevation is atan(3.5/7) ≈ 26.57°; holding CameraY 1 lowers it by 24 to 25
		// degrees, and −1 raises it by 19 to 20.
		Assert.InRange(Pitch(), 26.57f - 25, 26.57f - 24);
		s.Command("CameraY -1; wait 3; CameraY 0; wait 2");
		Assert.InRange(Pitch(), 26.57f + 19, 26.57f + 20);
	}

	/// <summary>
	/// Angle of v above the horizontal plane, in degrees.
	/// </summary>
	private static float Elevation(Vector3 v) => System.MathF.Atan2(v.y, new Vector3(v.x, 0, v.z).magnitude) / Mathf.Deg2Rad;

	[Fact]
	public void SnapSwingsBehindThePlayerAtMostOnceASecond()
	{
		Scene s = Play("CameraX 1; wait 0.5; CameraX 0; wait 1; CameraSnap; wait 0.5");
		Transform camera = s.mainCamera.transform;
		// The snap swings the camera back behind the player, so its x offset returns to about 0.
		Assert.InRange(camera.position.x, -0.3f, 0.3f);
		// A second snap within a second of the first is ignored, so the orbit that follows leaves
		// x at 1.5 to 2.5.
		s.Command("CameraX 1; wait 0.3; CameraX 0; CameraSnap; wait 1");
		Assert.InRange(camera.position.x, 1.5f, 2.5f);
	}

	[Fact]
	public void LockedRotationEasesBehindTheWayThePlayerFaces()
	{
		Scene s = Play("Horizontal 1; wait 0.2; Horizontal 0");
		CameraFollow follow = s.mainCamera.GetComponent<CameraFollow>();
		// With rotation locked, the camera eases behind the player's facing (+x after moving
		// right), giving the offset (−7, 3.5, 0); preFlyingRotation turns to yaw 90 but keeps its
		// pitch of 10.
		follow.lockRotation = true;
		follow.preFlyingRotation = Quaternion.Euler(new Vector3(10, 0, 0));
		s.Command("wait 2");
		Near(s.player.transform.position + new Vector3(-7, 3.5f, 0), s.mainCamera.transform.position);
		Near(new Vector3(10, 90, 0), follow.preFlyingRotation.eulerAngles);
	}

	[Fact]
	public void WallBetweenPullsTheCameraInFrontOfIt()
	{
		Scene s = Play("Horizontal 1; wait 2; Horizontal 0; wait 1");
		// After walking right, a wall lies between the camera and the player, so the camera ends
		// with z between −2.5 and 0 instead of 7 behind.
		Assert.InRange(s.mainCamera.transform.position.z, -2.5f, 0);
	}

	[Fact]
	public void BlurIsOnInWaterOnly()
	{
		// Walking backward for 0.9 s enters water, which turns the blur on; walking forward back
		// out turns it off.
		Scene s = Play("Vertical -1; wait 0.9; Vertical 0; wait 1");
		Assert.True(s.mainCamera.GetComponent<BlurOptimized>().enabled);
		s.Command("Vertical 1; wait 1; Vertical 0; wait 1");
		Assert.False(s.mainCamera.GetComponent<BlurOptimized>().enabled);
	}
}

using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in and the input are shared by the whole process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Plays the example's scene from the same typed input a player gives.</summary>
static class Game
{
	public const string BreakCrate = "Horizontal 1; wait 0.35; Horizontal 0; Attack; wait 1.1; Attack; wait 0.05";

	public static Scene Play(string input)
	{
		Scene scene = Scene.Build();
		scene.Command(input);
		return scene;
	}

	public static GameObject[] Named(string name) =>
		Object.FindObjectsOfType<Transform>().Where(t => t.name == name).Select(t => t.gameObject).ToArray();

	public static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.01f) =>
		Assert.True((expected - actual).magnitude < tolerance, $"expected {expected}, got {actual}");
}

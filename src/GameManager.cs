using UnityEngine;

/// <summary>
/// Holds the coins the player has collected and whether the game may be paused, reached through GameManager.instance
/// </summary>
public class GameManager : MonoBehaviour
{
	public static GameManager instance;

	public int currentCoins;
	public int platinumCoins;
	[HideInInspector]
	public bool canPause = true;		// Turned off while a dialog runs

	private void Awake()
	{
		instance = this;
	}
}

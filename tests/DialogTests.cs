/*
 * Checks conversations: how the speech prompt appears, text is typed out, dialog lines advance
 * with Jump, and player control and pausing come back afterward. The trade tests walk to one of
 * two traders beside the talker, then accept, decline, or lack the coins. They read the spent
 * coins, any spawned crystal, and the reply given on a second talk.
 */
using UnityEngine;
using Xunit;
using static Game;

public class DialogTests
{
	/// <summary>
	/// Walks forward to the talker and stops where its prompt shows.
	/// </summary>
	private const string ToTalker = "Vertical 1; wait 2.4; Vertical 0; wait 0.05";
	/// <summary>
	/// Jump steps through the lines; the third Jump lands on the choice and picks yes, and the
	/// later Jumps close the remaining lines.
	/// </summary>
	private const string Accept = "Jump; wait 1; Jump; wait 1; Jump; wait 1; Jump; wait 4; Jump; wait 1.5";
	private const string Trade = "Attack; wait 1; " + Accept;

	/// <summary>
	/// Walks sideways from the talker for 1.35 s: direction 1 reaches one trader, −1 the other.
	/// </summary>
	private static Scene AtTrader(float direction) => Play($"{ToTalker}; Horizontal {direction}; wait 1.35; Horizontal 0; wait 0.05");

	[Fact]
	public void TalkTypesEachLineThenGivesControlBack()
	{
		Scene s = Play(ToTalker);
		PlayerMove player = s.player.GetComponent<PlayerMove>();
		Assert.True(s.prompt.gameObject.activeInHierarchy);
		Assert.Equal("Press 'Attack' to speak", s.prompt.text);

		s.Command("Attack; wait 0.1");
		Assert.True(player.disableControl);
		// Starting a talk takes control without starting an attack, and hides both the prompt and
		// the talker's child 1.
		Assert.False(player.attacking || s.prompt.gameObject.activeInHierarchy || s.talker.transform.GetChild(1).gameObject.activeSelf);
		s.Command("wait 0.5");
		// Half a second in, only part of "Hello there!" is typed: 1 to 11 of its 12 characters, as
		// a prefix.
		Assert.InRange(s.message.text.Length, 1, 11);
		Assert.StartsWith(s.message.text, "Hello there!");
		Near(new Vector3(0, 0, -1), s.talker.transform.forward);
		Near(new Vector3(0, 0, 1), s.player.transform.forward);
		// The camera moves to the talker's child 0 for the talk.
		Near(s.talker.transform.GetChild(0).position, s.mainCamera.transform.position, 0.1f);

		s.Command("wait 0.3; Jump; wait 0.7");
		Assert.Equal("Crystals grow beyond the hills.", s.message.text);
		s.Command("Jump; wait 0.5");
		// Closing the dialog clears the camera override and resets the talker's rotation, but
		// control returns 0.5 s later.
		Assert.False(s.message.gameObject.activeInHierarchy || s.mainCamera.GetComponent<CameraFollow>().camPositionOverride);
		Near(Vector3.zero, s.talker.transform.eulerAngles);
		Assert.True(player.disableControl);
		s.Command("wait 0.5");
		Assert.False(player.disableControl);
		Assert.True(GameManager.instance.canPause && s.prompt.gameObject.activeInHierarchy && s.talker.transform.GetChild(1).gameObject.activeSelf);
		Vector3 toCamera = s.mainCamera.transform.position - s.talker.transform.GetChild(1).position;
		toCamera.y = 0;
		// The talker's child 1 turns to face the camera on the horizontal plane only.
		Near(toCamera.normalized, s.talker.transform.GetChild(1).forward);
		s.Command("Vertical -1; wait 0.5; Vertical 0; wait 0.05");
		Assert.False(s.prompt.gameObject.activeInHierarchy);
	}

	[Fact]
	public void PlayerPushedOutDuringATalkGetsControlBack()
	{
		Scene s = Play($"{ToTalker}; Attack; wait 0.1");
		// The player is moved away mid-talk; the dialog must still finish and give back control
		// and pausing.
		s.player.transform.position = Vector3.zero;
		s.Command("wait 1; Jump; wait 1; Jump; wait 1.5");
		Assert.False(s.player.GetComponent<PlayerMove>().disableControl);
		Assert.True(GameManager.instance.canPause);
	}

	[Fact]
	public void JumpWhileTypingShowsTheWholeLine()
	{
		// Jump while a line is still typing completes it at once.
		Scene s = Play($"{ToTalker}; Attack; wait 0.55; Jump; wait 0.02");
		Assert.Equal("Hello there!", s.message.text);
		Assert.True(s.mainCamera.GetComponent<UIManager>().finishedTypingDialog);
	}

	[Theory]
	[InlineData(1)]
	[InlineData(-1)]
	public void TradeSpendsCoinsForOneCrystalAboveThePlayer(float direction)
	{
		Scene s = AtTrader(direction);
		s.Command("Attack; wait 1");
		// The player steps 3 back before accepting, so the crystal should appear above where the
		// player now stands, 4 up.
		s.player.transform.position += new Vector3(0, 0, -3);
		s.Command(Accept);
		// From 60 coins, the right trader leaves 10 coins and 5 platinum coins; the left leaves
		// the coins and platinum unchanged.
		Assert.Equal(direction > 0 ? (10, 5) : (60, 0), (GameManager.instance.currentCoins, GameManager.instance.platinumCoins));
		GameObject crystal = Assert.Single(Named("Crystal (Coin)"));
		Near(s.player.transform.position + new Vector3(0, 4, 0), crystal.transform.position);
		Assert.False(s.player.GetComponent<PlayerMove>().disableControl);
	}

	[Fact]
	public void TradeCanBeDeclined()
	{
		Scene s = AtTrader(1);
		s.Command("Attack; wait 1; Jump; wait 1; Jump; wait 1");
		Assert.True(s.yesChoice.gameObject.activeInHierarchy);
		s.Command("Attack; wait 0.5");
		Assert.Equal("Maybe later.", s.message.text);
		Assert.False(s.yesChoice.gameObject.activeInHierarchy);
		Assert.Equal(60, GameManager.instance.currentCoins);
	}

	[Fact]
	public void TradeWithTooFewCoinsKeepsThem()
	{
		Scene s = AtTrader(1);
		// 49 is one short of the 50 the right trader takes.
		GameManager.instance.currentCoins = 49;
		s.Command("Attack; wait 1; Jump; wait 1; Jump; wait 1; Jump; wait 1");
		Assert.Equal("Not enough coins.", s.message.text);
		Assert.Equal(49, GameManager.instance.currentCoins);
		Assert.Empty(Named("Crystal (Coin)"));
	}

	[Fact]
	public void SecondTalkAfterATradeOnlySaysItIsDone()
	{
		Scene s = AtTrader(1);
		// After a trade, talking again gives only "We already traded.", and one Jump ends the talk
		// without a second crystal or charge.
		s.Command($"{Trade}; Attack; wait 1");
		Assert.Equal("We already traded.", s.message.text);
		s.Command("Jump; wait 1.5");
		Assert.False(s.player.GetComponent<PlayerMove>().disableControl);
		Assert.Equal(10, GameManager.instance.currentCoins);
		Assert.Single(Named("Crystal (Coin)"));
	}
}

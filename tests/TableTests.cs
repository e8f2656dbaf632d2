/*
 * Plays the card tables through the Play helpers, seeding UnityEngine.Random right before each
 * deal so every hand is known beforehand. Tests leave the splash with "wait 4" and move between
 * tables with Launch and MainMenu; the TGC balance carries across tables within a test, so
 * expected balances are running totals. Beyond pay tables, it covers the loader, betting, holds,
 * count-up of wins, running out of tokens, speed and sound, the timed challenge, the FPS readout,
 * tips and the gradient mesh effect.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class TableTests : Play
{
	/// <summary>Seeds whose shuffle, one after another on a fresh table, brings this hand on a draw that holds nothing.</summary>
	static readonly (int seed, int bet, string hand, int pays, string bonusHand, int bonusPays)[] Hands =
	{
		(1938851, 5, "-{ ROYAL FLUSH }-", 800, null, 800),
		(576733, 1, "-{ ROYAL FLUSH }-", 250, null, 250),
		(120029, 1, "STRAIGHT FLUSH", 50, null, 50),
		(66904, 1, "4 OF A KIND", 25, "4 OF A KIND - ACES!", 150),
		(790, 2, "FULL HOUSE", 8, null, 9),
		(52, 1, "FLUSH!", 5, null, 7),
		(5, 1, "STRAIGHT", 4, null, 5),
		(21, 1, "3 OF A KIND", 3, null, 3),
		(18, 1, "TWO PAIR", 2, null, 1),
		(8, 1, "JACKS OR BETTER", 1, null, 1),
		(10, 1, "", 0, null, 0),
		(17671, 1, "4 OF A KIND", 25, "4 OF A KIND - 2's, 3's, 4's", 80),
		(10556, 1, "4 OF A KIND", 25, "4 OF A KIND - 5's thru K's", 50),
	};

	static Transform PayRow(int row) { return GameObject.Find("PayTable").transform.GetChild(row); }
	/// <summary>
	/// Converts the float Color to bytes, so checks against (Color32)Color.red compare rounded
	/// channels.
	/// </summary>
	static Color32 Colour(Graphic g) { return g.color; }

	[Fact]
	public void LaunchShowsTheLoaderThenTheTableAndMainMenuGoesBack()
	{
		Do("wait 4");
		for (int table = 0; table < Scenes.Tables.Length; table++)
		{
			// Tap leaves the loader up so its title can be read; "wait 0" then lets the table
			// load.
			Assert.Equal("", Program.Tap("Launch " + table));
			Assert.Equal(Scenes.Titles[table], Text("LoaderTitle"));
			Do("wait 0");
			Assert.Equal(Scenes.Tables[table], SceneManager.GetActiveScene().name);
			Do("MainMenu");
			Assert.Equal("Menu", SceneManager.GetActiveScene().name);
		}
	}

	[Fact]
	public void EachRaiseTakesATokenUpToFiveTheFifthDealsAndAutoBetStopsWhenTokensRunOut()
	{
		Launch(1);
		Do("RaiseBet");
		Do("RaiseBet");
		Assert.Equal("2", Text("Wager"));
		Assert.Equal(148, Tokens);
		// The top pay row highlights the column of the wager: with 2 bet the second is red, the
		// first black.
		Assert.Equal((Color32)Color.red, Colour(PayRow(0).GetChild(1).GetChild(1).GetComponent<Image>()));
		Assert.Equal((Color32)Color.black, Colour(PayRow(0).GetChild(1).GetChild(0).GetComponent<Image>()));
		Do("RaiseBet");
		Do("RaiseBet");
		Do("RaiseBet");
		Assert.Equal(145, Tokens);
		// The fifth raise deals by itself, so the cards are already face up.
		Assert.DoesNotContain("CardBack", Cards());
		Do("JustCallDoDrawings");
		Do("MainMenu");

		// With 3 tokens auto bet stops at a wager of 3 and 0 tokens without dealing, so all five
		// cards stay backs.
		PlayerPrefs.SetInt("TGC", 3);
		Do("Launch 0");
		Do("StartAutoBet");
		Assert.Equal("3", Text("Wager"));
		Assert.Equal(0, Tokens);
		Assert.Equal((Color32)Color.red, Colour(GameObject.Find("Bet3").GetComponent<Image>()));
		Assert.Equal("CardBack CardBack CardBack CardBack CardBack", Cards());
	}

	[Fact]
	public void DealNamesTheHandAndTheDrawReplacesOnlyCardsNotHeld()
	{
		Launch(1);
		Do("RaiseBet");
		UnityEngine.Random.InitState(3);
		Do("JustCallDoDrawings");
		Assert.Equal("AH QD 7S 5C QS", Cards());
		Assert.Equal("JACKS OR BETTER", Text("HandNotification"));
		// Seed 3 dealt a pair of queens; a second tap takes the hold off again.
		Do("toggleHold 0");
		Assert.Equal("HELD", Find<Transform>("Card1").GetComponentInChildren<Text>().text);
		Do("toggleHold 0");
		Assert.Equal("", Find<Transform>("Card1").GetComponentInChildren<Text>().text);
		// Holding the queens draws a third: 3 OF A KIND pays 3 at one coin and pay row 6 lights
		// yellow.
		Do("toggleHold 1");
		Do("toggleHold 4");
		Do("JustCallDoDrawings");
		Assert.Equal("3C QD 8H QC QS", Cards());
		Assert.Equal("3 OF A KIND", Text("HandNotification"));
		Assert.Equal("WIN 3", Text("WonAmount"));
		Assert.Equal((Color32)Color.yellow, Colour(PayRow(6).GetComponent<Image>()));
	}

	[Fact]
	public void WinningsCountInOneATickAndBettingOrLeavingAddsTheRest()
	{
		Launch(0);
		// Seed 32 makes 3 OF A KIND at five coins, a win of 15; the bet is saved at once (145)
		// while the display counts up one a tick.
		Hand(32, 5);
		Assert.Equal((Color32)Color.red, Colour(Find<Text>("3 OF A KIND")));
		Assert.Equal(145, Tokens);
		Assert.InRange(int.Parse(Text("Credits")), 146, 159);
		Do("wait 3");
		Assert.Equal(160, Tokens);
		Assert.Equal("160", Text("Credits"));
		Hand(30, 5);
		// Each hand nets 10, and the step after it leaves the saved balance at the full total:
		// 170, 180, 190.
		Do("CheatCredits");
		Assert.Equal(170, Tokens);
		Hand(45, 5);
		Do("OptionsMenu");
		Assert.Equal(180, Tokens);
		Hand(86, 5);
		Do("MainMenu");
		Assert.Equal("190", Text("Tokens"));
		Do("Launch 0");
		Hand(32, 5);
		// RaiseBet adds the uncounted win before taking its token: 190 − 5 + 15 − 1 = 199.
		Do("RaiseBet");
		Assert.Equal(199, Tokens);
	}

	[Fact]
	public void PayTablesOfJacksOrBetterAndBonusPoker()
	{
		Do("wait 4");
		for (int table = 0; table < 3; table++)
		{
			Do("Launch " + table);
			foreach (var h in Hands)
			{
				// Hands must run in listed order on each table. The win is pays times bet, with
				// bonusPays on table 2: the first entry shows WIN 4000, FULL HOUSE WIN 16, or WIN
				// 18 on table 2.
				Hand(h.seed, h.bet);
				int pays = table == 2 ? h.bonusPays : h.pays;
				Assert.Equal(pays == 0 ? "" : "WIN " + pays * h.bet, Text("WonAmount"));
				// Table 0 is not checked for the name; table 2 shows bonusHand where one is given.
				if (table > 0) { Assert.Equal(table == 2 ? h.bonusHand ?? h.hand : h.hand, Text("HandNotification")); }
			}
			if (table == 1)
			{
				DisplayController_BP display = UnityEngine.Object.FindObjectOfType<DisplayController_BP>();
				// With rows 3 and 4 highlighted, the first shows blue and the second yellow.
				display.ClearHighAllHighlights();
				display.HighLightRow(3);
				display.HighLightRow(4);
				Assert.Equal((Color32)Color.blue, Colour(PayRow(3).GetComponent<Image>()));
				Assert.Equal((Color32)Color.yellow, Colour(PayRow(4).GetComponent<Image>()));
			}
			if (table == 0)
			{
				// With GameType 2 on table 0's engine, seed 2318 at one coin must pay 50.
				UnityEngine.Object.FindObjectOfType<CardEngine>().GameType = 2;
				Hand(2318, 1);
				Assert.Equal("WIN 50", Text("WonAmount"));
			}
			Do("MainMenu");
		}
	}

	[Fact]
	public void LosingTheLastTokenLeavesOnlyTheMenuButtonAndWinningWithItLetsTheBetBeRaised()
	{
		PlayerPrefs.SetInt("TGC", 1);
		Do("wait 4");
		for (int table = 0; table < Scenes.Tables.Length; table++)
		{
			Do("Launch " + table);
			Hand(2, 1);
			// Hand(2, 1) loses the only token, so every button but Menu must be locked.
			Assert.Equal("YOU'RE OUT OF TOKENS!\nREFILL TOKENS FROM MAIN MENU", Text("txGameOver"));
			Assert.All(Host.Live().Select(g => g.GetComponent<Button>()).Where(b => b != null), b => Assert.Equal(b.name == "Menu", b.interactable));
			PlayerPrefs.SetInt("TGC", 1);
			Do("MainMenu");
			Do("Launch " + table);
			Do("RaiseBet");
			UnityEngine.Random.InitState(3);
			// Seed 3 with cards 1 and 4 held makes three queens, and that win frees BetOne.
			foreach (string tap in new[] { "JustCallDoDrawings", "toggleHold 1", "toggleHold 4", "JustCallDoDrawings" }) { Do(tap); }
			Assert.True(Find<Button>("BetOne").interactable);
			Do("MainMenu");
			// The win raised the balance, so it goes back to 1 for the next table.
			PlayerPrefs.SetInt("TGC", 1);
		}
	}

	[Fact]
	public void CreditsGivenToATableAreAddedToTheSavedBalance()
	{
		Do("wait 4");
		foreach (int table in new[] { 2, 3 })
		{
			Assert.Equal("", Program.Tap("Launch " + table));
			// Only frames are stepped, so GivenCredits can be set before "wait 0"; the balance
			// then carries: 150 + 50 = 200, 200 + 50 = 250.
			while (SceneManager.GetActiveScene().name != Scenes.Tables[table]) { Host.Frame(); }
			if (table == 2) { UnityEngine.Object.FindObjectOfType<CardEngine_BP>().GivenCredits = 50; }
			else { UnityEngine.Object.FindObjectOfType<CardEngine_CP>().GivenCredits = 50; }
			Do("wait 0");
			Assert.Equal(table == 2 ? 200 : 250, Tokens);
			Do("MainMenu");
		}
	}

	[Fact]
	public void SpeedCyclesIconAndDelaysAndMuteTogglesBothSources()
	{
		Do("wait 4");
		foreach ((int table, int cardsIn07s) in new[] { (1, 2), (3, 4) })
		{
			Do("Launch " + table);
			Do("ChangeSpeed");
			Assert.Equal("Speed3", Find<Image>("Speed").sprite.name);
			Do("ChangeSpeed");
			Assert.Equal("Speed1", Find<Image>("Speed").sprite.name);
			Assert.Equal(0, PlayerPrefs.GetInt("GES"));
			Do("RaiseBet");
			Assert.Equal("", Program.Tap("JustCallDoDrawings"));
			// 0.7 seconds after the deal, table 1 shows 2 face-up cards and table 3 shows 4.
			Host.Run(0.7f);
			Assert.Equal(cardsIn07s, Cards().Split(' ').Count(c => c != "CardBack"));
			foreach (bool muted in new[] { true, false })
			{
				Do("Mute");
				Assert.Equal(muted ? "SoundOff" : "SoundOn", Find<Image>("Sound").sprite.name);
				Assert.Equal(muted, Find<AudioSource>("GameEngine").mute);
				Assert.Equal(muted, Find<AudioSource>("CoinAudio").mute);
				Assert.Equal(muted ? 0 : 1, PlayerPrefs.GetInt("AUD"));
			}
			Do("JustCallDoDrawings");
			Do("MainMenu");
			// GES goes to 1 so the next table's two presses give the same sprites.
			PlayerPrefs.SetInt("GES", 1);
		}
	}

	[Fact]
	public void ChallengeCountsItsHandResumesPaysItsRewardAndIsReplacedWhenExpired()
	{
		Do("wait 4");
		// Stores a running challenge: type 9, 4 hands counted, ending in 10 minutes as
		// DateTime.ToBinary text.
		PlayerPrefs.SetInt("CGT", 9);
		PlayerPrefs.SetInt("CCC", 4);
		PlayerPrefs.SetString("CTS", DateTime.Now.AddMinutes(10).ToBinary().ToString());
		Do("Launch 3");
		Assert.Equal("Get 6 - <b>'TWO PAIR'</b> in 10 Minutes.", Text("cMessage"));
		Assert.Equal("55", Text("cReward"));
		Assert.Equal("4/6", Text("cProgress"));
		// Seconds may pass, so only 09:50 to 09:59 is required.
		Assert.Matches("^09:5[0-9]$", Text("TimeRemain"));
		Hand(11, 1);
		Assert.Equal("WIN 2", Text("WonAmount"));
		Assert.Equal(5, PlayerPrefs.GetInt("CCC"));
		Do("MainMenu");
		Do("Launch 3");
		Assert.Equal("5/6", Text("cProgress"));
		Assert.Equal(9, PlayerPrefs.GetInt("CGT"));
		// The sixth TWO PAIR pays 2 × 5 = 10 plus the 55 reward, and a new challenge starts at 0.
		Hand(11, 5);
		Assert.Equal("WIN 10 ( +55 )", Text("WonAmount"));
		Assert.NotEqual(9, PlayerPrefs.GetInt("CGT"));
		Assert.Equal(0, PlayerPrefs.GetInt("CCC"));
		Assert.StartsWith("0/", Text("cProgress"));

		Do("MainMenu");
		int expiring = PlayerPrefs.GetInt("CGT");
		PlayerPrefs.SetInt("CCC", 1);
		// An end time already passed makes launch replace the challenge and set a future one.
		PlayerPrefs.SetString("CTS", DateTime.Now.AddMinutes(-1).ToBinary().ToString());
		Do("Launch 3");
		Assert.NotEqual(expiring, PlayerPrefs.GetInt("CGT"));
		Assert.StartsWith("0/", Text("cProgress"));
		Assert.True(DateTime.FromBinary(long.Parse(PlayerPrefs.GetString("CTS"))) > DateTime.Now);
	}

	[Fact]
	public void FpsShowsFrameTimeAndRate()
	{
		Launch(0);
		// 1000 / 60 ≈ 16.7 ms per frame, with one decimal.
		Assert.Equal("16.7 ms (60 fps)", Text("fps"));
	}

	[Fact]
	public void TipShowsUnderTheCanvasThenHides()
	{
		Launch(1);
		GameObject tip = UnityEngine.Object.Instantiate(UnityEngine.Object.FindObjectOfType<CardEngine_BP>().TipPrefab);
		tip.GetComponent<PopupTip>().DoTip("HOLD THE PAIR", 2f);
		Assert.Equal("Canvas", tip.transform.parent.name);
		Assert.Equal("HOLD THE PAIR", tip.GetComponent<Text>().text);
		Assert.True(tip.GetComponent<Animator>().GetBool("Scroll"));
		// For the 2-second tip: still shown at 1.9, hidden by 2.1.
		Host.Run(1.9f);
		Assert.True(tip.activeSelf);
		Host.Run(0.2f);
		Assert.False(tip.activeSelf);
	}

	[Fact]
	public void GradientColoursAQuadFromEndToStartColour()
	{
		Gradient gradient = Find<Gradient>("Title");
		foreach ((Gradient.Type type, byte left, byte right) in new[] { (Gradient.Type.Vertical, (byte)255, (byte)0), (Gradient.Type.Horizontal, (byte)0, (byte)255) })
		{
			gradient.GradientType = type;
			// Built by hand since no renderer fills a VertexHelper here; vertex 1 (0, 10) is top
			// left, vertex 3 (10, 0) bottom right.
			VertexHelper quad = new VertexHelper();
			foreach ((int x, int y) in new[] { (0, 0), (0, 10), (10, 10), (10, 0) }) { quad.AddVert(new UIVertex { position = new Vector3(x, y) }); }
			quad.AddTriangle(0, 1, 2);
			quad.AddTriangle(2, 3, 0);
			gradient.ModifyMesh(quad);
			UIVertex topLeft = default(UIVertex), bottomRight = default(UIVertex);
			quad.PopulateUIVertex(ref topLeft, 1);
			quad.PopulateUIVertex(ref bottomRight, 3);
			// Vertical gives 255 at the top and 0 at the bottom; horizontal 0 at the left and 255
			// at the right.
			Assert.Equal(new Color32(left, left, left, 255), topLeft.color);
			Assert.Equal(new Color32(right, right, right, 255), bottomRight.color);
		}
	}
}

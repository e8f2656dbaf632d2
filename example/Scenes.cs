// The game's scenes, built in code as Unity's scene files would hold them: blank art, every field
// wired. Each button's OnClick calls one public method; its tap is that method's name, with the
// int argument where it takes one.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Taps gathers every button Btn has made, with its tap label, across all scenes built so far;
/// Program matches typed lines against those labels and prints the same labels on the screen.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Titles and Tables run in parallel: index i gives the menu title and the scene name of table
	/// kind i, and Register puts Tables[i] at build index i + 2, after Menu (0) and Guide (1), so
	/// "JacksOrBetter" is build index 3.
	/// </summary>
	public static readonly string[] Titles = { "CLASSIC POKER", "JACKS OR BETTER", "BONUS POKER", "CHALLENGE POKER" };
	public static readonly string[] Tables = { "Classic", "JacksOrBetter", "BonusPoker", "Challenge" };
	static readonly string[] JacksHands = { "ROYAL FLUSH", "STRAIGHT FLUSH", "4 OF A KIND", "FULL HOUSE", "FLUSH", "STRAIGHT", "3 OF A KIND", "TWO PAIR", "JACKS OR BETTER" };
	static readonly string[] BonusHands = { "ROYAL FLUSH", "STRAIGHT FLUSH", "4 ACES", "4 2s, 3s, 4s", "4 5s THRU Ks", "FULL HOUSE", "FLUSH", "STRAIGHT", "3 OF A KIND", "TWO PAIR", "JACKS OR BETTER" };
	/// <summary>
	/// The pay for one token on JacksHands[row]; Table multiplies it by the tokens bet.
	/// </summary>
	static readonly int[] JacksPays = { 250, 50, 25, 8, 5, 4, 3, 2, 1 };
	/// <summary>
	/// Tap skips entries whose button compares equal to null, which a destroyed button does, and
	/// takes the first active match, so a label shared by several scenes still finds the current
	/// one.
	/// </summary>
	internal static readonly List<(Button button, string label)> Taps = new List<(Button, string)>();
	static bool registered;

	/// <summary>Adds the scenes to the build, in build order.</summary>
	public static void Register()
	{
		// A second call would append the five scenes again after the first five.
		if (registered) { return; }
		registered = true;
		SceneManager.AddToBuild("Menu", Menu);
		SceneManager.AddToBuild("Guide", Guide);
		for (int kind = 0; kind < Tables.Length; kind++)
		{
			// The for variable is a single variable shared by every pass, so without this copy
			// each lambda would read its final value 4 and build Table(4), a CardEngine_BP table
			// with GameLogic BonusPoker, for all four scenes.
			int k = kind;
			SceneManager.AddToBuild(Tables[k], () => Table(k));
		}
	}

	static void Menu()
	{
		Transform canvas = Obj("Canvas", null).transform;
		Txt("Title", canvas, "VIDEO POKER").gameObject.AddComponent<Gradient>();
		Purchaser store = Obj("IAP_CONTROLLER", null).AddComponent<Purchaser>();
		GameObject splash = Obj("SplashContainer", null);
		LogoFader fader = splash.AddComponent<LogoFader>();
		fader.Logo = Obj("Logo", splash.transform, typeof(Image), typeof(Animator), typeof(SendTrigger));
		fader.Logo.GetComponent<Image>().sprite = new Sprite("Logo");
		fader.Disclaimer = Txt("Disclaimer", splash.transform, "FOR AMUSEMENT ONLY. NO REAL MONEY IS WAGERED OR WON.", true);
		fader.Disclaimer.gameObject.AddComponent<SendTrigger>();
		// Only stage++ is used: the logo sends 69 and the disclaimer 70.
		int stage = 69;
		foreach (Component part in new Component[] { fader.Logo.transform, fader.Disclaimer })
		{
			part.GetComponent<SendTrigger>().ValueToSend = stage++;
			part.GetComponent<Animator>().AddClip("Splash", 2f, "BroadcastTrigger");
		}

		Main_Menu menu = Obj("MainMenu", null, typeof(AudioSource)).AddComponent<Main_Menu>();
		menu.bgAudio = Obj("BgAudio", null, typeof(AudioSource)).GetComponent<AudioSource>();
		menu.IAPCompleted = new AudioClip("IAPCompleted");
		menu.DefaultCloseTime = 5f;
		menu.GameTitles = Titles;
		menu.GameScenes = Tables;
		menu.txGameCredits = Txt("Tokens", canvas, "");
		// PlayButtons[i] calls Launch(i), so its taps are "Launch 0" to "Launch 3".
		menu.PlayButtons = Enumerable.Range(0, Tables.Length).Select(i => Btn("Play" + Tables[i], canvas, menu, "Launch", i)).ToArray();
		Btn("Store", canvas, menu, "ShowCreditPanel");
		// The argument is a bool, not an int, so the tap label stays plain "ShowHelpScreen".
		Btn("Help", canvas, menu, "ShowHelpScreen", true);
		Btn("Guide", canvas, menu, "LoadHelp");
		Btn("ResetTokens", canvas, menu, "ResetCredits", 0);
		Btn("Exit", canvas, menu, "Exit_Game");

		menu.CreditPanel = Obj("CreditPanel", canvas, typeof(Image));
		Transform panel = menu.CreditPanel.transform;
		Txt("Offer", panel, "GET MORE TOKENS");
		menu.purchaseButtons = new[] { Btn("Buy250", panel, menu, "Purchase250"), Btn("Buy600", panel, menu, "Purchase600") };
		Btn("FreeTokens", panel, menu, "ShowRewardedAd");
		Btn("Restore", panel, store, "RestorePurchases");
		menu.Process = Txt("Process", panel, "PROCESSING...").gameObject;
		// Hidden after its children are built: Awake is held back during the build and skipped for
		// inactive objects, so the panel's parts first wake when it is shown, and Tap refuses its
		// buttons until then.
		menu.CreditPanel.SetActive(false);

		menu.HelpScreen = Obj("HelpScreen", canvas, typeof(Image));
		Txt("HelpText", menu.HelpScreen.transform, "BET 1 TO 5 TOKENS, DEAL, HOLD THE CARDS TO KEEP AND DRAW.");
		menu.HelpScreen.SetActive(false);

		menu.LoadStatusWindow = Obj("LoadStatusWindow", canvas, typeof(Image));
		menu.LoaderTitle = Txt("LoaderTitle", menu.LoadStatusWindow.transform, "");
		menu.LoadingStatus = Txt("LoadingStatus", menu.LoadStatusWindow.transform, "LOADING...");

		GameObject dialog = Obj("Dialog", null, typeof(Image), typeof(Popup));
		dialog.GetComponent<Popup>().Header = Txt("Header", dialog.transform, "");
		dialog.GetComponent<Popup>().Message = Txt("Message", dialog.transform, "");
		// Built like any scene object and then taken out of the world, so its Awake never runs and
		// only the copies that Instantiate makes ever show or update.
		menu.DialogPrefab = Host.MakePrefab(dialog);
	}

	static void Guide()
	{
		Transform canvas = Obj("Canvas", null).transform;
		Txt("Guide", canvas, "HOLD THE CARDS TO KEEP, THEN DRAW. FIVE TOKENS PAY THE MOST FOR A ROYAL FLUSH.");
		Btn("Back", canvas, Obj("Exit", null).AddComponent<Exitbutton>(), "BackToMenu");
	}

	/// <summary>A poker table: 0 Classic, 1 Jacks or Better, 2 Bonus Poker, 3 Challenge.</summary>
	static void Table(int kind)
	{
		// Kind 0 takes CardEngine, 3 takes CardEngine_CP, and 1 and 2 both take CardEngine_BP,
		// told apart later by GameLogic.
		Type type = kind == 0 ? typeof(CardEngine) : kind == 3 ? typeof(CardEngine_CP) : typeof(CardEngine_BP);
		Transform canvas = Obj("Canvas", null).transform;
		Component engine = Obj("GameEngine", null).AddComponent(type);
		// Every field name passed to set must be a public field of type: GetField gives null for
		// any other name and SetValue then throws, and a value of the wrong type throws too.
		Action<string, object> set = (field, value) => type.GetField(field).SetValue(engine, value);
		// Every public AudioClip field gets a placeholder named after the field, so none is left
		// null.
		foreach (FieldInfo clip in type.GetFields().Where(f => f.FieldType == typeof(AudioClip))) { clip.SetValue(engine, new AudioClip(clip.Name)); }
		set("CoinAudio", Obj("CoinAudio", null, typeof(AudioSource)).GetComponent<AudioSource>());
		Obj("fps", canvas, typeof(Text), typeof(fps));

		GameObject table = Obj("PayTable", canvas);
		if (kind == 0)
		{
			DisplayController display = table.AddComponent<DisplayController>();
			display.HandsPanel = Obj("HandsPanel", table.transform);
			foreach (string hand in JacksHands) { Txt(hand, display.HandsPanel.transform, hand); }
			display.PayoutPanels = Enumerable.Range(0, 5).Select(c => Obj("Bet" + (c + 1), table.transform, typeof(Image))).ToArray();
			for (int row = 0; row < JacksHands.Length; row++)
			{
				// Row 3 (FULL HOUSE) at three tokens (c = 2) shows 8 * 3 = 24; row 0 at five
				// tokens shows 4000 instead of 250 * 5 = 1250.
				for (int c = 0; c < 5; c++) { Txt("Pay", display.PayoutPanels[c].transform, (row == 0 && c == 4 ? 4000 : JacksPays[row] * (c + 1)).ToString()); }
			}
			set("DisplayCon", display);
		}
		else
		{
			DisplayController_BP display = table.AddComponent<DisplayController_BP>();
			display.LineItemHI = Color.yellow;
			// Bonus Poker (kind 2) gets eleven rows, the other kinds nine; each row has a Hand
			// label and Bet1 to Bet5 cells but no pay amounts.
			foreach (string hand in kind == 2 ? BonusHands : JacksHands)
			{
				GameObject row = Obj(hand, table.transform, typeof(Image));
				Txt("Hand", row.transform, hand);
				GameObject cells = Obj("Cells", row.transform);
				for (int c = 0; c < 5; c++) { Obj("Bet" + (c + 1), cells.transform, typeof(Image)); }
			}
			set("DisplayCon", display);
		}

		// One sprite serves as CardBackImage and as every card button's starting image.
		Sprite back = new Sprite("CardBack");
		set("CardBackImage", back);
		set("CardImages", Enumerable.Range(0, 52).Select(id => new Sprite("A23456789TJQK"[id % 13] + "HSCD"[id / 13].ToString())).ToArray());
		set("CardPanels", Enumerable.Range(0, 5).Select(i =>
		{
			GameObject panel = Obj("Card" + (i + 1), canvas);
			// Card i calls toggleHold(i), so the five cards tap as "toggleHold 0" to "toggleHold
			// 4".
			Button card = Btn("CardImage", panel.transform, engine, "toggleHold", i);
			card.GetComponent<Image>().sprite = back;
			Txt("Held", card.transform, "");
			return panel;
		}).ToArray());
		foreach (string text in new[] { "HandNotification", "WonAmount", "Credits", "Wager" }) { set(text, Txt(text, canvas, "", true)); }
		set("txGameOver", Txt("txGameOver", canvas, "", true).gameObject);

		set("btRaiseBet", Btn("BetOne", canvas, engine, "RaiseBet"));
		// The same button fills btMaxDeal and is the only entry of btDisableMe.
		Button maxBet = Btn("MaxBet", canvas, engine, "StartAutoBet");
		set("btMaxDeal", maxBet);
		set("btDisableMe", new[] { maxBet });
		set("btDeal", Btn("Deal", canvas, engine, "JustCallDoDrawings"));
		set("btMenu", Btn("Menu", canvas, engine, "MainMenu"));
		if (kind == 0)
		{
			set("btOptions", Btn("Options", canvas, engine, "OptionsMenu"));
			set("btMisc", Btn("Collect", canvas, engine, "CheatCredits"));
			set("DebugText", Txt("DebugText", canvas, ""));
			// Classic returns here, so the speed, sound, tip and Challenge fields below are set
			// only for kinds 1 to 3.
			return;
		}
		Button speed = Btn("Speed", canvas, engine, "ChangeSpeed");
		Button sound = Btn("Sound", canvas, engine, "Mute");
		set("btSpeed", speed);
		set("btMute", sound);
		set("SpeedIcon", speed.GetComponent<Image>());
		set("SpeakerIcon", sound.GetComponent<Image>());
		set("SpeedIcons", new[] { new Sprite("Speed1"), new Sprite("Speed2"), new Sprite("Speed3") });
		set("SpeakerIcons", new[] { new Sprite("SoundOff"), new Sprite("SoundOn") });
		set("TipPrefab", Host.MakePrefab(Obj("Tip", null, typeof(Text), typeof(Animator), typeof(PopupTip))));
		if (kind == 3)
		{
			// Challenge gets these texts in place of a GameLogic value.
			foreach (string text in new[] { "cMessage", "cReward", "cProgress", "TimeRemain" }) { set(text, Txt(text, canvas, "")); }
		}
		else
		{
			set("GameLogic", kind == 1 ? CardEngine_BP.GameType.JacksOrBetter : CardEngine_BP.GameType.BonusPoker);
		}
	}

	static GameObject Obj(string name, Transform parent, params Type[] parts)
	{
		GameObject go = new GameObject(name);
		// With a null parent the object becomes a root, which is what Host unmakes on the next
		// scene load.
		go.transform.SetParent(parent, false);
		// Parts are added in the order given; a RequireComponent attribute may add others first.
		foreach (Type part in parts) { go.AddComponent(part); }
		return go;
	}

	static Text Txt(string name, Transform parent, string text, bool animated = false)
	{
		// Each animated text gets an Animator beside its Text.
		Text t = Obj(name, parent, animated ? new[] { typeof(Text), typeof(Animator) } : new[] { typeof(Text) }).GetComponent<Text>();
		t.text = text;
		return t;
	}

	/// <summary>A button whose OnClick calls target's method, with arg where it takes one.</summary>
	static Button Btn(string name, Transform parent, Component target, string method, object arg = null)
	{
		Button b = Obj(name, parent, typeof(Image), typeof(Button), typeof(Animator)).GetComponent<Button>();
		// Looked up once, when the button is built, among public methods by name; a name with no
		// such method leaves call null, and the tap then throws.
		MethodInfo call = target.GetType().GetMethod(method);
		// DoNotWrapExceptions makes an exception thrown by the game method reach Tap as itself,
		// not wrapped in a TargetInvocationException.
		b.onClick.AddListener(() => call.Invoke(target, BindingFlags.DoNotWrapExceptions, null, arg == null ? null : new[] { arg }, null));
		// Buttons of unloaded scenes compare equal to null once destroyed, so they are dropped
		// here before each new one is added.
		Taps.RemoveAll(t => t.button == null);
		// Launch with 2 gives "Launch 2"; ResetCredits with 0 gives "ResetCredits 0".
		Taps.Add((b, method + (arg is int ? " " + arg : "")));
		return b;
	}
}

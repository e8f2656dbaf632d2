// Starts each test as a fresh run of the example: empty prefs, scene 0 with its splash.
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Play
{
	protected Play()
	{
		Host.Reset();
		typeof(LogoFader).GetField("HasPlayed", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		Program.Start();
	}

	protected static void Do(string line) { Assert.Equal("", Program.Do(line)); }
	protected static T Find<T>(string name) { return GameObject.Find(name).GetComponent<T>(); }
	protected static string Text(string name) { return Find<Text>(name).text; }
	protected static int Tokens { get { return PlayerPrefs.GetInt("TGC"); } }

	/// <summary>Lets the splash end, then opens the table.</summary>
	protected static void Launch(int table)
	{
		Do("wait 4");
		Do("Launch " + table);
	}

	/// <summary>Bets, deals with the shuffle seeded, and draws without holding.</summary>
	protected static void Hand(int seed, int bet)
	{
		for (int b = 1; b < bet && bet < 5; b++) { Do("RaiseBet"); }
		Random.InitState(seed);
		Do(bet == 5 ? "StartAutoBet" : "RaiseBet");
		if (bet < 5) { Do("JustCallDoDrawings"); }
		Do("JustCallDoDrawings");
	}

	protected static string Cards()
	{
		return string.Join(" ", Enumerable.Range(1, 5).Select(i => Find<Transform>("Card" + i).Find("CardImage").GetComponent<Image>().sprite.name));
	}
}

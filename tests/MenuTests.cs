/*
 * Drives the main menu scene through the Play base, which starts each test on empty prefs at scene
 * 0 with its splash, and checks screens against the TGC pref and the live objects. Purchases go
 * through the Purchasing stub, which declines unless PayNextPurchase was called just before, and
 * rewarded ads through the static ready and result fields of Advertisement.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests : Play
{
	/// <summary>
	/// Looked up on every read, so once the splash hands over to a new menu object this returns
	/// that one; the first is kept in a local to compare.
	/// </summary>
	static Main_Menu Menu { get { return UnityEngine.Object.FindObjectOfType<Main_Menu>(); } }

	[Fact]
	public void SplashPlaysLogoThenDisclaimerThenMenuOnceARun()
	{
		GameObject logo = GameObject.Find("Logo");
		Text disclaimer = Find<Text>("Disclaimer");
		Main_Menu first = Menu;
		// The first 2.1 seconds end the logo's part of the splash; the next 2.1 end the
		// disclaimer.
		Host.Run(2.1f);
		Assert.False(logo.activeSelf);
		Assert.True(disclaimer.enabled);
		Host.Run(2.1f);
		Assert.False(disclaimer.enabled);
		Assert.NotSame(first, Menu);
		// Going to the guide and back must not replay the splash or leave a second
		// SplashContainer.
		Do("LoadHelp");
		Do("BackToMenu");
		Assert.Single(Host.Live(), g => g.name == "SplashContainer");
		Assert.False(logo.activeSelf);
		Assert.False(disclaimer.enabled);
	}

	[Fact]
	public void FirstRunHas150TokensAndNoTokensShowsTheStore()
	{
		Do("wait 4");
		Assert.Equal(150, Tokens);
		Assert.Equal("150", Text("Tokens"));
		Assert.All(Menu.purchaseButtons, b => Assert.True(b.interactable));
		Assert.All(Menu.PlayButtons, b => Assert.True(b.interactable));
		Assert.False(Menu.CreditPanel.activeSelf);
		// With no tokens the menu stays in scene 0, opens the credit panel and locks every play
		// button.
		Do("ResetCredits 0");
		Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
		Assert.Equal(0, Tokens);
		Assert.Equal("0", Text("Tokens"));
		Assert.True(Menu.CreditPanel.activeSelf);
		Assert.All(Menu.PlayButtons, b => Assert.False(b.interactable));
	}

	[Fact]
	public void PurchasesAddTokensOnlyWhenPaidAndAlertsGoAway()
	{
		Do("wait 4");
		Do("ResetCredits 0");
		// No PayNextPurchase yet, so the stub declines and no tokens are added.
		Do("Purchase250");
		Assert.Equal("FAILED:", Text("Header"));
		Assert.Equal("Canvas", GameObject.Find("Dialog(Clone)").transform.parent.name);
		Assert.All(Menu.purchaseButtons, b => Assert.True(b.interactable));
		Assert.False(Menu.Process.activeSelf);
		Assert.Equal(0, Tokens);
		Do("wait 1");
		Assert.Null(GameObject.Find("Dialog(Clone)"));

		UnityPurchasing.PayNextPurchase();
		Do("Purchase250");
		Assert.Equal(250, Tokens);
		Assert.Equal("250", Text("Tokens"));
		Assert.Equal("Awesome!", Text("Header"));
		Assert.False(Menu.CreditPanel.activeSelf);
		Assert.All(Menu.PlayButtons, b => Assert.True(b.interactable));
		Do("ShowCreditPanel");
		UnityPurchasing.PayNextPurchase();
		// Adds to the balance: 250 + 600 = 850.
		Do("Purchase600");
		Assert.Equal(850, Tokens);
	}

	[Fact]
	public void RestoreIsNotSupportedOnThisPlatform()
	{
		// The outcome is only written to the console, so Console.Out is captured; finally puts it
		// back even when a step fails.
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		try
		{
			Do("wait 4");
			Do("ShowCreditPanel");
			Do("RestorePurchases");
		}
		finally { Console.SetOut(console); }
		Assert.Contains("RestorePurchases FAIL. Not supported on this platform", log.ToString());
	}

	[Fact]
	public void RewardedAdPaysOnlyWhenWatchedToTheEnd()
	{
		Do("wait 4");
		Do("ShowCreditPanel");
		Do("ShowRewardedAd");
		// A finished ad with the default state adds 150 to the first-run 150.
		Assert.Equal(300, Tokens);
		Assert.Equal("Awesome!", Text("Header"));
		foreach ((bool ready, ShowResult result, string says) in new[] { (true, ShowResult.Skipped, "Cancelled"), (true, ShowResult.Failed, "Failed"), (false, ShowResult.Finished, "Unavailable") })
		{
			Do("wait 1");
			Advertisement.ready = ready;
			Advertisement.result = result;
			Do("ShowCreditPanel");
			Do("ShowRewardedAd");
			Assert.Contains(says, Text("Message"));
			Assert.Equal(300, Tokens);
		}
	}

	[Fact]
	public void MenuOpensItsPanelsTheGuideAndQuits()
	{
		Do("wait 4");
		Do("ShowCreditPanel");
		Assert.True(Menu.CreditPanel.activeSelf);
		Do("ShowHelpScreen");
		Assert.True(Menu.HelpScreen.activeSelf);
		Do("LoadHelp");
		Assert.Equal("Guide", SceneManager.GetActiveScene().name);
		Do("BackToMenu");
		Assert.Equal("Menu", SceneManager.GetActiveScene().name);
		Do("Exit_Game");
		Assert.True(Host.QuitRequested);
	}
}

/*
 * Runs the main menu. It keeps the token balance in PlayerPrefs under TGC, shows it, and lets play
 * buttons work while the balance is above zero. Start seeds missing keys, loads the balance, and
 * gates the store buttons on a PlayerPrefs write test. Tokens arrive through IAP_Completed, called
 * by Purchaser, or through a finished rewarded ad. Each path adds to MyCredits, saves it and shows
 * a timed Popup. Launch loads a game scene asynchronously while Update pulses the loading text.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;
using UnityEngine.Purchasing;
using UnityEngine.Advertisements;

public class Main_Menu : MonoBehaviour
{
	public bool CHEAT;
	public GameObject DialogPrefab;

	public Button[] PlayButtons;
	public Text txGameCredits;

	[Header("Store Variables and Hooks")]
	public Button[] purchaseButtons;
	public GameObject Process;
	public GameObject CreditPanel;
	public GameObject HelpScreen;
	public Text LoadingStatus;
	public GameObject LoadStatusWindow;
	private bool loadScene;
	private Animator ErrorAnimator;
	public int MyCredits;
	public AudioClip IAPCompleted;
	public string[] GameTitles;
	public string[] GameScenes;
	public Text LoaderTitle;
	AudioSource myAudio;
	public AudioSource bgAudio;
	Purchaser Store;
	public float DefaultCloseTime = 3.5f;

	[Header("GamePlay Parameters")]
	public int StuffCred = 10;
	public int DefaultCredits = 150;
	public int RewardCredits = 150;
	public int RewardCreditThreshold = 100;
	public bool IAPEnabled = true;



	private void PlayButtonsActive(bool yesno)
	{
		for (int x = 0; x < PlayButtons.Length; x++)
		{
			PlayButtons[x].interactable = yesno;
		}
	}

	void Awake()
	{

		Store = GameObject.Find("IAP_CONTROLLER").GetComponent<Purchaser>();
		if(Store == null)
		{
			Debug.Log("Couldn't Find Store Hooks");
		}
		loadScene = false;// must initialize in loader scene
		LoadStatusWindow.SetActive(false);
		myAudio = GetComponent<AudioSource>();

	}

	void DisableStoreButtons()
	{
		for (int x = 0; x < purchaseButtons.Length; x++)
		{
			purchaseButtons[x].interactable = false;
		}
	}

	public void EnableStoreButtons()
	{
		Process.SetActive(false);
		for (int x = 0; x < purchaseButtons.Length; x++)
		{
			purchaseButtons[x].interactable = true;
		}
	}

	public void Purchase250()
	{
		// Store buttons stay off with the Process overlay shown until IAP_Completed or IAP_FAILED
		// turns them back on, and only when CanSave passes.
		DisableStoreButtons();
		Process.SetActive(true);
		Store.BuyConsumable250();
	}

	public void Purchase600()
	{
		DisableStoreButtons();
		Process.SetActive(true);
		Store.BuyConsumable600();
	}

	/// <summary>
	/// ManagePreferences runs first so that on a fresh install TGC already holds DefaultCredits
	/// before LoadCredits reads it.
	/// </summary>
	void Start()
	{
		ManagePreferences();


		MyCredits = LoadCredits();

		// Activate Cheating 
		if (CHEAT)
		{
			MyCredits = StuffCred; // pre-defined in inspector
		}
		CHEAT = false; // set off as a safegaurd
		// Saving here makes an inspector-set StuffCred the stored balance.
		SaveCredits(MyCredits);

		txGameCredits.text = MyCredits.ToString("n0");

		if (CanSave())
		{
			EnableStoreButtons();
		}
		else
		{
			DisableStoreButtons();
		}

		// With zero or fewer credits the credit panel opens; otherwise it closes and play is
		// allowed. The next block then locks play and stores 0 for any non-positive balance.
		if (MyCredits <= 0 && !CreditPanel.activeInHierarchy)
		{
			CreditPanel.SetActive(true);
		}
		else
		{
			CreditPanel.SetActive(false);
			PlayButtonsActive(true);
		}

		if (MyCredits <= 0 )
		{
			PlayButtonsActive(false);

			MyCredits = 0;
			SaveCredits(MyCredits);
		}


	}

	void Update()
	{
		// Mathf.PingPong over Time.time swings the alpha from 0 to 1 and back every two seconds
		// while a scene loads.
		if (loadScene)
			LoadingStatus.color = new Color(LoadingStatus.color.r, LoadingStatus.color.g, LoadingStatus.color.b, Mathf.PingPong(Time.time, 1));
	}

	void UpDateCredits(int credits)
	{
		txGameCredits.text = MyCredits.ToString("n0");
	}

	/// <summary>
	/// The game index is used for both GameTitles and GameScenes, so the two arrays must match in
	/// order and length.
	/// </summary>
	public void Launch(int game)
	{
		// load game

		bgAudio.mute = true;
		bgAudio.Stop();

		LoaderTitle.text = GameTitles[game];
		LoadStatusWindow.SetActive(true);


		loadScene = true;

		StartCoroutine(LoadNewScene(GameScenes[game]));

	}

	public void Exit_Game()
	{
		myAudio.Stop();
		Application.Quit();
	}

	public void ResetCredits(int amount)
	{
		SaveCredits(amount);
		SceneManager.LoadScene(0);

		myAudio.PlayOneShot(IAPCompleted, 1f);
	}

	
	/// <summary>
	/// Writes a random 5 to 999 under TWP and reads it back with default 1, which can never match.
	/// Only a true read-back enables the store buttons.
	/// </summary>
	private bool CanSave()
	{
		int testnum = UnityEngine.Random.Range(5, 1000);
		PlayerPrefs.SetInt("TWP", testnum);



		if (PlayerPrefs.GetInt("TWP",1) == testnum)
		{
			// true - CAN SAVE
			return true;
		}

		// no sir, wont save!
		return false;
	}

	public void ManagePreferences ()
	{
		// Each key is created only when absent, so saved values are kept.
		if (!PlayerPrefs.HasKey("CTS"))
			PlayerPrefs.SetString("CTS", DateTime.Now.ToBinary().ToString());

		if (!PlayerPrefs.HasKey("CGT"))// current game? Not in use, but may be in future
			PlayerPrefs.SetInt("CGT", -1);

		//current credits
		if (!PlayerPrefs.HasKey("CCC"))
			PlayerPrefs.SetInt("CCC", 0);
		
		//TGC 
		if (!PlayerPrefs.HasKey("TGC"))
		{
			MyCredits = DefaultCredits;
			PlayerPrefs.SetInt("TGC", MyCredits);
		}

		if (!PlayerPrefs.HasKey("CBT"))// current bet amount
			PlayerPrefs.SetInt("CBT", 1);// start at 1x bet

		if (!PlayerPrefs.HasKey("GES"))
			PlayerPrefs.SetInt("GES", 1);

		// check for audio
		if (!PlayerPrefs.HasKey("AUD"))
			PlayerPrefs.SetInt("AUD", 1);

	}

	private int LoadCredits()
	{
		// A missing TGC yields DefaultCredits; a negative value is clamped to 0 and written back.
		int mc = PlayerPrefs.GetInt("TGC", DefaultCredits);


		if (mc < 0)
			mc = 0;
		SaveCredits(mc);

		return mc;
	}

	public void SaveCredits(int credits)
	{
		PlayerPrefs.SetInt("TGC", credits);
	}

	public void ShowRewardedAd()
	{
		// When the rewardedVideo placement isn't ready, the alert stays up for twice
		// DefaultCloseTime, 7 seconds at the default 3.5.
		if (Advertisement.IsReady("rewardedVideo"))
		{
			var options = new ShowOptions { resultCallback = HandleShowResult };

			// mute sounds if something is currently playing
			bgAudio.mute = true;

			Advertisement.Show("rewardedVideo", options);
		}
		else
			ShowAlert("Network Issue?", "\n\n Video Rewards Currently Unavailable.\n\n<b>Please Try Again Later</b>", DefaultCloseTime * 2f);
	}

	public void ShowCreditPanel()
	{
		if (!CreditPanel.activeInHierarchy)
			CreditPanel.SetActive(true);
	}

	public void ShowHelpScreen(bool showhide)
	{
		if (HelpScreen.activeInHierarchy != showhide)
			HelpScreen.SetActive(showhide);
	}
	
	public void IAP_Completed(int cAmount)
	{
		// Credits are added whatever the write test says; only the store buttons depend on it.
		if (CanSave())
		{
			EnableStoreButtons();
		}

		// Restore Credits
		MyCredits += cAmount;
		txGameCredits.text = MyCredits.ToString("n0");
		SaveCredits(MyCredits);

		myAudio.PlayOneShot(IAPCompleted, 1f);

		ShowAlert("Awesome!", "\nThank You For Your Purchase!\n\n<b>"+ cAmount + "</b> Tokens Added To Your Game.",DefaultCloseTime);
		CreditPanel.SetActive(false);
		PlayButtonsActive(true); // player has credits

	}

	public void IAP_FAILED(string errMsg)
	{

		ShowAlert("FAILED:", "Transaction Failure:\n\n"+ errMsg, DefaultCloseTime);
		
		if (CanSave())
		{
			EnableStoreButtons();
		}

	}


	/// <summary>
	/// Only a Finished result grants RewardCredits, 150 by default.
	/// </summary>
	void HandleShowResult(ShowResult result)
	{
		switch (result)
		{
			case ShowResult.Finished:
				Debug.Log("The ad was successfully shown.");
				MyCredits += RewardCredits;
				txGameCredits.text = MyCredits.ToString("n0");
				SaveCredits(MyCredits);

				ShowAlert("Awesome!", "\nThank You For Your Support!\n\n<b>" + RewardCredits + "</b> Tokens Added To Your Game.", DefaultCloseTime);
				CreditPanel.SetActive(false);
				PlayButtonsActive(true); // player has credits
				break;
			case ShowResult.Skipped:
				Debug.Log("The ad was skipped before reaching the end.");
				ShowAlert("Attention:", "<color=#D70D00FF>* Advertisement Cancelled *\n\nYou must complete the advertisement\nto earn <b>"+ RewardCredits + " FREE Tokens</b>.</color>", DefaultCloseTime);
				break;
			case ShowResult.Failed:
				Debug.LogError("The ad failed to be shown.");
				ShowAlert("Attention:", "<color=#D70D00FF>* Advertisement Failed *\n\nProblem displaying advertisement.\nPlease Try Again Later.</color>", DefaultCloseTime);
				break;
		}

		// umute after ad attempbt
		bgAudio.mute = false;

	}
	/// <summary>
	/// Every call makes a new dialog, which Popup parents to the Canvas and destroys after
	/// closetime seconds.
	/// </summary>
	void ShowAlert(string header, string message, float closetime)
	{
		GameObject go = Instantiate(DialogPrefab);
		Popup popup = go.GetComponent<Popup>();
		popup.DoDialog(header, message, closetime);

	}

	IEnumerator LoadNewScene(string scene)
	{


		// LoadSceneAsync switches scenes when done, so LoadStatusWindow stays up until then.
		AsyncOperation async = SceneManager.LoadSceneAsync(scene);
		while (!async.isDone)
		{
			yield return null;
		}

	}

	public void LoadHelp()
	{

		bgAudio.mute = true;
		bgAudio.Stop();
		SceneManager.LoadScene("Guide");
	}
}

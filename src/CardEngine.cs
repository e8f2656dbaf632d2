/*
 * Runs one video-poker table: a bet of one to five credits, a five-card deal, a hold-and-replace
 * draw, and a payout scored from the final hand. RaiseBet and the deal buttons lead to DoDrawings,
 * which picks a step by two phase flags: with firstDraw set it deals a fresh shuffled hand, with
 * it cleared it flips and redeals the unheld slots, and with endRound set it flips every card and
 * starts over. DrawNext runs on a timer and places one card per tick from the shuffled cardStack
 * into the slots queued in dealList; when the queue empties it builds a sorted rank string and
 * calls EvaluateHand. Winnings wait in CoinsToAdd until Update counts them into the balance, which
 * is stored in PlayerPrefs under one key.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Random = UnityEngine.Random;
using System.Collections.Generic;
using System;
using Stopwatch = System.Diagnostics.Stopwatch;
using Regex = System.Text.RegularExpressions.Regex;
using UnityEngine.SceneManagement;
using UnityEngine.Purchasing;
using UnityEngine.Advertisements;

/// <summary>
/// The required AudioSource is the one Start fetches into myAudio for one-shot effects; coin
/// counting plays through the separate CoinAudio.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class CardEngine : MonoBehaviour {

	[Header("Button Hooks")]
	public Button btRaiseBet;
	public Button[] btDisableMe;

	public Button btDeal;
	public Button btMaxDeal;
	public Button btOptions;
	public Button btMenu;
	public Button btMisc;

	/// <summary>
	/// The flags below hold the round phase: endRound is set once the replacement draw finishes,
	/// and isDrawing lets DrawNext take cards only while a deal runs.
	/// </summary>
	[Header("Card Drawing Debug")]
	bool endRound;
	bool isDrawing;

	int cDrawingIndex;

	[Header("Audio Controls")]
	private AudioSource myAudio;
	public AudioSource CoinAudio;
	public AudioClip aShuffle;
	public AudioClip aDeal;
	public AudioClip aHand;
	public AudioClip aBetUp;
	public AudioClip aButton;
	public AudioClip aTokenCount;
	public AudioClip aCardPress;
	/// <summary>
	/// Winnings not yet in MyCredits; Update moves one per AddCoinSpeed seconds, InstantCredits
	/// moves all at once.
	/// </summary>
	public int CoinsToAdd = 0;
	float AddCoinSpeedVar = 0;
	public DisplayController DisplayCon;
	public bool drawNext;

	public GameObject txGameOver;
	public Sprite CardBackImage;
	public GameObject[] CardPanels;
	public Sprite[] CardImages;
	public Text HandNotification;
	public Text WonAmount;
	public Text Credits;
	public Text Wager;
	public Text DebugText;

	public int MyCredits = 0;
	/// <summary>
	/// Per-coin multiplier from Score_Hand; credits won are basePay times betAmount, e.g. two pair
	/// (2) at a bet of 3 pays 6.
	/// </summary>
	int basePay;
	int betAmount;
	Animator GameOverAnim;
	Animator ToastAnimator;
	/// <summary>
	/// Ranks of the final hand, 1 for ace up to 13 for king, sorted ascending; isFullHouse reads it
	/// directly.
	/// </summary>
	int[] target;
	public int rover;

	[Header("General Parameters")]
	public int StartingCredits = 100;
	bool firstDraw = true;
	public float cDrawDelay = 0.2f;
	public float AutoBetDelay = 0.3f;
	public float myVolume = 0.7f;
	float nextUsage = 0f;

	[Header("Misc")]
	public float AddCoinSpeed = 0.3f;
	/// <summary>
	/// Next position to take from cardStack; reset on each fresh deal, so at most ten cards per
	/// shuffle are used.
	/// </summary>
	int handIndex;
	public int GameType = 1;
	string ToastText = string.Empty;
	List<int> deckList;
	List<string> suitValues;
	/// <summary>
	/// Slots (0 to 4) still to be filled; after a deal it holds all five, and toggleHold removes
	/// held slots so only unheld ones are redrawn.
	/// </summary>
	List<int> dealList;
	List<int> flipList;
	/// <summary>
	/// The deck, numbered 1 to 52: each run of 13 is one suit, and actualValue gives the rank.
	/// </summary>
	int[] cardStack;
	int[] myHand;
	int[] heldCards;
	public bool JacksOrBetter = true;
	/// <summary>
	/// Pay-table row to light; Score_Hand sets 0 (royal flush) to 8 (jacks or better), and 10
	/// lights none.
	/// </summary>
	int Hand2Highlight = 10;
	/// <summary>
	/// Indexed by rank minus one, so the ace sorts first and a royal flush reads "ATJQK".
	/// </summary>
	string[] cFaceValue =
	{
		"A", "2", "3", "4", "5", "6", "7", "8", "9", "T", "J", "Q", "K"
	};
	string alphaMyHand = string.Empty;

	void DrawAll()
	{
		DisplayCon.ClearHighLight ();
		DoGameOverAnim (false);
		dealList.Clear ();
		for (var i=0;i<5;i++){ dealList.Add (i);}
	}

	/// <summary>
	/// With a finished round this flips all cards and starts a new hand; otherwise NewHand deals
	/// fresh or redraws.
	/// </summary>
	public void DoDrawings()
	{
		DisableDraws ();
		DisableButtons (false);
		DisplayCon.ClearHighLight ();
		if (!firstDraw && endRound){ StartFlip (true);} else {NewHand();}
	}

	/// <summary>
	/// On a fresh deal it resets per-hand state, shuffles and starts DrawNext after 1.4 seconds;
	/// after the first deal it flips the unheld cards instead.
	/// </summary>
	public void NewHand()
	{
		DisableDraws ();
		CardsEnabled (false);
		if (firstDraw) {
			DrawAll ();
			Credits.text = MyCredits.ToString ("n0");
			WonAmount.text = string.Empty;
			basePay = 0;
			Hand2Highlight = 10;
			DisplayCon.ClearHighLight ();
			handIndex = 0;
			myHand = new int[5];
			cDrawingIndex = 0;
            
			handIndex = 0;
			ShuffleDeck ();
			endRound = false;
            
			isDrawing = true;
			DisableDraws ();
			InvokeRepeating ("DrawNext", 1.4f, cDrawDelay);
		}else {
			StartFlip (false);
		}
	}

	public void DrawNext()
	{
		if (isDrawing && dealList.Count >= 1) {
			cDrawingIndex = dealList [0]; 
			dealList.RemoveAt (0);
			myHand [cDrawingIndex] = cardStack [handIndex];
			handIndex++;
			ShowCard (cDrawingIndex);
		}

		// This test must come before the next: on the first deal firstDraw is still true, so the
		// round doesn't end, and clearing firstDraw afterwards enables holds. Swapped, the first
		// deal would end the round.
		if (!firstDraw && dealList.Count == 0) {
			endRound = true; CardsEnabled (false);
		}

		if (firstDraw && dealList.Count == 0) {
			CardsEnabled (true);
			firstDraw = false;
		}

		// If every card was held, dealList is already empty and the first tick comes straight
		// here.
		if (dealList.Count == 0) {

			isDrawing = false;
			CancelInvoke ("DrawNext");

			alphaMyHand = string.Empty;
			target = new int[5];
			Array.Copy (myHand, target, 5); 
			// Example: cards 40, 11, 27, 5, 13 give ranks 1, 11, 1, 5, 13, sorted to 1, 1, 5, 11,
			// 13 and the string "AA5JK".
			for (var d = 0; d < 5; d++)
			{ target[d] = actualValue(target[d]); }
			Array.Sort (target);
			for (var dd = 0; dd < 5; dd++){alphaMyHand += cFaceValue[actualValue(target[dd])-1];}
			// With all five slots queued, every card counts as unheld until toggleHold marks it.
			DrawAll ();
			DebugText.text = alphaMyHand;
			EnableDraws ();
			EvaluateHand ();
		}
	}

	void EvaluateHand()
	{
		CardsEnabled (!endRound);
		basePay = Score_Hand ();
		Debug.Log ("PAYOUT:"+basePay);
		if (Hand2Highlight < 10) { DisplayCon.HighLightRow (Hand2Highlight);}
		if (!endRound && ToastText != string.Empty){ 
			ToastMessage (ToastText, true); myAudio.PlayOneShot (aHand, myVolume);
		} 
		if (endRound) 
		{
			StartCoroutine (GameOverBanner (.5f));
			DisableButtons (true);
			SetExtraButtons (true);
			UpdateBetButton ();
			if (basePay != 0) {
				myAudio.PlayOneShot (aTokenCount, myVolume);
				// The win uses betAmount before ResetBet zeroes it.
				ToastText = "WIN " + basePay * betAmount;
				WonAmount.text = "WIN " + basePay * betAmount;
				ToastMessage (ToastText, true);
				// Saves before the winnings are counted in; Update saves again when CoinsToAdd
				// reaches zero.
				SaveCredits (MyCredits);
				Credits.text = MyCredits.ToString ("n0");
				Credits.GetComponent<Animator> ().SetBool ("Bounce2", true);
				CoinAudio.Play ();
				CoinsToAdd = basePay * betAmount;
				ResetBet ();
			} else {DisplayCon.ClearHighLight (); ResetBet (); }
			// Stops play only when the balance is empty and no winnings are still being counted
			// in; else the bet can be raised, on those winnings too.
			if (MyCredits <= 0 && CoinsToAdd == 0) {
				SetAllButtonsOff ();
			} else { btRaiseBet.interactable = true; }
		}
	}


	/// <summary>
	/// flipList gathers the slots to flip; on a new hand DrawAll refills dealList with all five
	/// slots for the deal that follows.
	/// </summary>
	void StartFlip(bool newhand)
	{
		// Takes the unheld slots, or all five after a finished round since DrawNext refilled
		// dealList, in left-to-right order.
		flipList.AddRange (dealList);
		flipList.Sort ();
		if (!newhand)
			InvokeRepeating ("_FlipCards", .2f,  cDrawDelay/2);
		else{
			DrawAll ();
			InvokeRepeating ("_FlipCardsForNewHand", .2f,  cDrawDelay/2);
		}
	}

	/// <summary>
	/// Turns one queued card face down per tick, then starts DrawNext to deal replacements into the
	/// slots still in dealList.
	/// </summary>
	void _FlipCards()
	{
		if (flipList.Count >= 1) {
			cDrawingIndex = flipList [0]; 
			flipList.RemoveAt (0);

			GameObject cCard;
			cCard = CardPanels [cDrawingIndex].transform.Find ("CardImage").gameObject;
			cCard.GetComponent<Image> ().sprite = CardBackImage;
		}

		if (flipList.Count == 0) {
			CancelInvoke ("_FlipCards"); isDrawing = true;
			InvokeRepeating ("DrawNext", .2f, cDrawDelay);
		}
	}

	/// <summary>
	/// Also clears each HELD label; when done it resets the flags so NewHand takes the fresh-deal
	/// branch with a new shuffle.
	/// </summary>
	void _FlipCardsForNewHand()
	{
		if (flipList.Count >= 1) {
			cDrawingIndex = flipList [0]; 
			flipList.RemoveAt (0);

			GameObject cCard;
			cCard = CardPanels [cDrawingIndex].transform.Find ("CardImage").gameObject;
			cCard.GetComponentInChildren<Text> ().text = string.Empty;
			cCard.GetComponent<Image> ().sprite = CardBackImage;

		}

		if (flipList.Count == 0) {
			CancelInvoke ("_FlipCardsForNewHand");
			isDrawing = true;
			endRound = false;
			firstDraw = true;
			NewHand ();
		}
	}


	/// <summary>
	/// A slot in dealList will be replaced on the draw; removing it marks the card HELD, adding it
	/// back clears the mark. Sorting keeps replacements dealt left to right.
	/// </summary>
	public void toggleHold(int whichcard)
	{
		
		GameObject cCard;
		cCard = CardPanels [whichcard].transform.Find ("CardImage").gameObject;
		myAudio.PlayOneShot (aCardPress, myVolume);

		int num;

		num = dealList.IndexOf(whichcard);
		if (num != -1){
			cCard.GetComponentInChildren<Text> ().text = "HELD";
			dealList.RemoveAt (num);
		}else{
			cCard.GetComponentInChildren<Text> ().text = string.Empty;
			dealList.Add (whichcard);
		}
		dealList.Sort ();
	}


	void resetCards()
	{
	}

	void Awake()
	{
		DisplayCon.HighLightPanel (9);
		deckList = new List<int>();
		dealList = new List<int>();
		flipList = new List<int> ();
		suitValues = new List<string> {"H", "S", "C", "D","-"};
		myHand = new int[5];
		cardStack = new int[52];
		heldCards = new int[5];
		for (var c = 0; c < 52; c++) {
			cardStack[c] = c + 1;
		}
		txGameOver.GetComponent<Text> ().text = "PLACE YOUR BET";
		txGameOver.GetComponent<Text> ().fontSize = 123;
		GameOverAnim = txGameOver.GetComponent<Animator> ();
		ToastAnimator = HandNotification.GetComponent<Animator> ();
		Credits.text = MyCredits.ToString ("n0");
		Wager.text = betAmount.ToString ();
	}


	void DoGameOverAnim(bool onoff)
	{
		// The out-of-tokens text replaces the bet prompt only when the banner is shown with no
		// credits left.
		if (MyCredits <= 0 && onoff) {
			btMenu.GetComponent<Animator> ().SetBool ("Animate", true);
			txGameOver.GetComponent<Text> ().fontSize = 80;
			txGameOver.GetComponent<Text> ().text = "YOU'RE OUT OF TOKENS!\nREFILL TOKENS FROM MAIN MENU";
		}
		txGameOver.SetActive(onoff);
		GameOverAnim.SetBool ("GameOver", onoff);
	}




	void DisableButtons(bool state)
	{
		if (state) {if (MyCredits > 0) {btRaiseBet.interactable = true;}} else {btRaiseBet.interactable = false;}
		for (var z = 0; z < btDisableMe.Length; z++) {	btDisableMe [z].interactable = state;}
	}

	void SetExtraButtons(bool state)
	{
		btOptions.interactable = state;
		btMenu.interactable = state;
		btMisc.interactable = state;
	}

	void SetAllButtonsOff()
	{
		btOptions.interactable = false;
		btMenu.interactable = true;
		btMisc.interactable = false;
		btMaxDeal.interactable = false;
		btDeal.interactable = false;
		btRaiseBet.interactable = false;
	}

	// Use this for initialization
	void Start () {
		myAudio = GetComponent<AudioSource> ();
		// With no stored balance this zeroes credits; LoadCredits then reads the stored value,
		// defaulting to 0.
		ManagePreferences ();
		MyCredits = LoadCredits ();

		ResetBet ();
		DoGameOverAnim (true);
		UpdateBetButton ();
		DisplayCon.HighLightPanel (betAmount - 1);
		firstDraw = true;
		endRound = false;
		AddCoinSpeedVar = AddCoinSpeed;
		if (MyCredits <= 0) {
			SetAllButtonsOff ();
		}
	}

	void ShowCard(int index)
	{ 
		myAudio.PlayOneShot (aDeal, myVolume);
		GameObject cCard;
		cCard = CardPanels [index].transform.Find ("CardImage").gameObject;
		// CardImages must follow deck numbering, card 1 at index 0.
		cCard.GetComponent<Image>().sprite = CardImages[myHand [index]-1];
	}


	void ToastMessage(string msg, bool fade)
	{
		HandNotification.text = msg;
		HandNotification.enabled = true;
		if (fade) { ToastAnimator.SetBool ("Zoom", true); }
	}

	/// <summary>
	/// Maps a card number to a rank from 1 to 13: 27 gives 1 (ace), 26 gives 0 and so 13 (king).
	/// </summary>
	int actualValue (int v) {
		if (v == 13) {return 13;}
		if (v % 13 == 0) {return 13;}
		return v % 13;
	}

	/// <summary>
	/// Shuffles in place; since it permutes whatever order is present, the deck is never rebuilt.
	/// </summary>
	public void ShuffleDeck(){
		myAudio.PlayOneShot (aShuffle, myVolume);
		for (int a = cardStack.Length; a > 1; a--)
		{
			// Choose a random element in the list to move to the top
			int r = Random.Range(0, a); // Choose a random object that is not yet shuffled
			int tmp = cardStack[r];     // Swap it with the current random object
			cardStack[r] = cardStack[a - 1];
			cardStack[a - 1] = tmp;
		}
	}
    
	void ResetBet(){
		betAmount = 0;
		Wager.text = betAmount.ToString ();
		btDeal.interactable = false;
	}
    
	void UpdateBetButton(){
		Wager.text = betAmount.ToString ();
		DisplayCon.HighLightPanel (betAmount-1);
		Credits.text = MyCredits.ToString ("n0");
	}
    
	/// <summary>
	/// Adds all pending winnings at once and saves; called before betting and menu actions so
	/// counted-in coins aren't left pending.
	/// </summary>
	void InstantCredits(){
		if (CoinsToAdd >= 1) {
			CoinAudio.Stop ();
			AddCoinSpeedVar = 20f;
			MyCredits += CoinsToAdd;
			CoinsToAdd = 0;
			Credits.GetComponent<Animator> ().SetBool ("Bounce2", false);
			SaveCredits (MyCredits);
			AddCoinSpeedVar = AddCoinSpeed;
		}
	}
    
    
	/// <summary>
	/// Each call moves one credit into the wager, up to five; reaching five deals at once. When the
	/// bet can't rise, the auto-bet timer is cancelled, which is how StartAutoBet stops.
	/// </summary>
	public void RaiseBet(){
        
		// Pending winnings are credited first so the balance check below sees them.
		InstantCredits ();
		if (betAmount < 5 && MyCredits > 0) {
			DisplayCon.ClearHighLight ();
			DoGameOverAnim (false);
			betAmount++;
			myAudio.PlayOneShot (aBetUp, myVolume);
			MyCredits--;
			SaveCredits (MyCredits);
			btDeal.interactable = true;
			if (betAmount == 5)  {DoDrawings();}
		} else {
			CancelInvoke("AutoBet");}
		UpdateBetButton ();
		if (betAmount > 0) {
			SetExtraButtons(false);
		}
	}

	/// <summary>
	/// Tests run from highest payout down, so a hand that also matches a lower rank, such as a full
	/// house matching three of a kind, scores once at its best rank.
	/// </summary>
	int Score_Hand() {
		HandNotification.text = string.Empty;
		ToastText = string.Empty;
		DisplayCon.HighLightRow (10);
        
		if (isStraight (alphaMyHand) && isFlush ()) {
			if (alphaMyHand == "ATJQK") {
				ToastText = "* ROYAL FLUSH *";   
				Hand2Highlight = 0;
				// At maximum bet a royal flush pays 800 per coin, 4000 credits, against 250 per
				// coin otherwise.
				if (betAmount == 5) {
					return 800;
				}
				return 250;
			} else {
				ToastText = "STRAIGHT FLUSH";
				Hand2Highlight = 1;
				return 50;
			}
		} else if (isFour (alphaMyHand)) {
			Hand2Highlight = 2;
			if (alphaMyHand.IndexOf ("AAAA") >= 0 && GameType == 2) {
				ToastText = "4 ACES!";
				return 50;
			} else {
				ToastText = "4 OF A KIND";
				return 25;
			} 
		}else if (isFullHouse (alphaMyHand)) {
			Hand2Highlight = 3;
			ToastText = "FULL HOUSE";
			return 8;
		} else if (isFlush ()) {
			Hand2Highlight = 4;
			ToastText = "FLUSH!";
			return 5;
		} else if (isStraight (alphaMyHand)) {
			Hand2Highlight = 5;
			ToastText = "STRAIGHT";
			return 4;
		} else if (isThree (alphaMyHand)) {
			Hand2Highlight = 6;
			ToastText = "3 OF A KIND";
			return 3;
		} else if (isTwoPair (alphaMyHand)) {
			Hand2Highlight = 7;
			ToastText = "TWO PAIR";
			return 2;
		} else if (JacksOrBetter && isPair (alphaMyHand)) {
			Hand2Highlight = 8;
			ToastText = "JACKS OR BETTER";
			return 1;
		} else {
			return 0;
		}
	}

	/// <summary>
	/// A flush holds when all five card numbers fall in one block from 13f+1 to 13f+13. Example:
	/// 14, 18, 20, 25, 26 fail for f = 0 at 14 and pass for f = 1.
	/// </summary>
	bool isFlush(){
		bool myBool = false;
		for (var f = 0; f < 4; f++) {
			for (var d = 0; d < 5; d++) {
				if (myHand [d] - (13 * f) < 1 || myHand [d] - (13 * f) >= 14) {
					myBool = false; break;
				} else {myBool = true;}
			}
			if (myBool) {break;}
		}
		return myBool;
	}

	bool isStraight(string hand){
		// Sorting makes each straight one fixed substring; ace-low reads "A2345" and ace-high
		// "ATJQK".
		var m = Regex.Match(hand, @"(A2345|23456|34567|45678|56789|6789T|789TJ|89TJQ|9TJQK|ATJQK)");
		if (m.Success) { return true; } else { return false; }
	}

	bool isThree(string hand){
		// Matches three equal letters in a row, which works because sorting puts equal ranks
		// together.
		var m = Regex.Match (hand, @".*(\w)\1\1.*");
		if (m.Success) { return true; } else { return false; }
	}

	bool isFour(string hand) 	{
		var m = Regex.Match (hand, @".*(\w)\1{3}");
		if (m.Success) { return true; } else { return false; }
	}

	bool isTwoPair(string hand){
		var m = Regex.Match (hand, @".*(\w)\1.*(\w)\2.*");
		if (m.Success) { return true; } else { return false; }
	}

	bool isFullHouse(string hand){
		// Either the low three and high two ranks match (XXXYY) or the low two and high three
		// (XXYYY).
		if (target[0] == target[1] && target[2] == target[1] && target[3] == target[4]) {return true;}
		if (target[0] == target[1] && target[2] == target[3] && target[3] == target[4]) {return true;} 
		return false;
	}

	bool isPair(string hand){
		
		var m = Regex.Match (hand, @".*(\w)\1.*");
		if (m.Success) {
			// Only aces, jacks, queens or kings qualify; a lower pair pays nothing.
			if (alphaMyHand.IndexOf ("AA") >= 0 || alphaMyHand.IndexOf ("JJ") >= 0 || alphaMyHand.IndexOf ("QQ") >= 0 || alphaMyHand.IndexOf ("KK") >= 0) {
				return true;
			} else {
				return false;
			}
		} else {
			return false;
		}
	}

	void CardsEnabled(bool yesno){
		for (var v = 0; v < 5; v++) {
			GameObject cCard;
			cCard = CardPanels [v].transform.Find ("CardImage").gameObject;
			cCard.GetComponent<Button>().interactable = yesno;
		}
	}

	/// <summary>
	/// After the delay, a new hand started meanwhile (firstDraw set again) hides the banner instead
	/// of showing it.
	/// </summary>
	private IEnumerator GameOverBanner(float delayTime)
	{
		yield return new WaitForSeconds (delayTime);
		DoGameOverAnim(!firstDraw);
	}

	void Update(){
        
		// At the default 0.3 seconds per coin, a win of 10 takes about three seconds to count in.
		AddCoinSpeedVar -= Time.deltaTime;
		if (AddCoinSpeedVar <= 0) {
			if (CoinsToAdd > 0) {
				MyCredits++;
				CoinsToAdd--;
				if (CoinsToAdd == 0) {
					CoinAudio.Stop ();
					Credits.GetComponent<Animator> ().SetBool ("Bounce2", false);
					SaveCredits (MyCredits);
				}
			} 
			AddCoinSpeedVar = AddCoinSpeed;
		}
		Credits.text = MyCredits.ToString ("n0");
	}

	public void ManagePreferences(){
		if (!PlayerPrefs.HasKey ("TGC")) {
			ToastMessage("Error Reading Settings", false);
			MyCredits = 0;
		} 
	}
    
	int LoadCredits () {
		int newcredit = PlayerPrefs.GetInt ("TGC", 0);
		if (newcredit < 0) {newcredit = 0;}
		return newcredit;
	}

	public void SaveCredits(int credits){
		PlayerPrefs.SetInt ("TGC", credits);
		// Reads the value back; on a mismatch it zeroes the balance and shows an error.
		if (PlayerPrefs.GetInt ("TGC") != credits) { ToastMessage ("Error Reading Settings", false); MyCredits = 0;}
	}

	void DisableDraws(){ btDeal.interactable = false; btMaxDeal.interactable = false; }
	void EnableDraws(){ btDeal.interactable = true;}

	public void JustCallDoDrawings(){ myAudio.PlayOneShot (aButton, myVolume); DoDrawings(); }

	public void CheatCredits(){ InstantCredits (); myAudio.PlayOneShot (aButton, myVolume); }

	/// <summary>
	/// RaiseBet runs every AutoBetDelay seconds until it cancels this timer.
	/// </summary>
	public void StartAutoBet(){ myAudio.PlayOneShot (aButton, myVolume); 
		InvokeRepeating ("AutoBet", .1f, AutoBetDelay); 
	}

	public void AutoBet(){ RaiseBet (); }

	public void MainMenu(){ InstantCredits (); myAudio.PlayOneShot (aButton, myVolume);
		SceneManager.LoadScene ("Menu");
	}

	public void OptionsMenu(){
		InstantCredits (); myAudio.PlayOneShot (aButton, myVolume);
	}

}

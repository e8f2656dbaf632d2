/*
 * Runs a five-card draw video poker round on a 52-card deck numbered 1 to 52, where each block of
 * 13 numbers is one suit and the rank is the number modulo 13. The player raises the bet one
 * credit at a time; dealing shuffles, fills five slots, and lets cards be held. A second draw
 * replaces the unheld slots, then scores the hand against a paytable that depends on the game
 * type. dealList is shared by dealing, holding and flipping, and always names the slots still to
 * be replaced. Winnings go into CoinsToAdd, and Update moves them into MyCredits one at a time,
 * with credits kept in PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Text.RegularExpressions;
using System.Collections;
using System.Collections.Generic;

[RequireComponent (typeof (AudioSource))]
public class CardEngine_BP : MonoBehaviour {
	#region Public Vars
	public GameObject TipPrefab;
	public enum GameType {BonusPoker, JacksOrBetter, Challenge};
	[Header("General Parameters")]
	public GameType GameLogic;
	/// <summary>
	/// Current balance, loaded from and saved to the PlayerPrefs key "TGC"; every raise costs one
	/// credit.
	/// </summary>
	public int MyCredits;
	/// <summary>
	/// Credits added on top of the saved balance in Start, then saved at once.
	/// </summary>
	public int GivenCredits;
	/// <summary>
	/// Winnings still waiting to be counted into MyCredits by Update, or added all at once by
	/// InstantCredits.
	/// </summary>
	public int CoinsToAdd;
	bool FakeHand;
	public bool ALLOWFAKEHANDS;
	bool Muted;
	int GameSpeed;
	[Header("Button Hooks")]
	public Button btRaiseBet;
	public Button[] btDisableMe;
	public Button btDeal;
	public Button btMaxDeal;
	public Button btMenu;
	public Button btSpeed;
	public Button btMute;
	[Header("Image Hooks")]
	public Sprite[] SpeedIcons;
	public Sprite[] SpeakerIcons;
	public Image SpeedIcon;
	public Image SpeakerIcon;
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
	public AudioClip aRoyalFlush;
	[Header("Misc")]
	public float DefaultCloseTime = 2f;
	float myVolume = 1f;
	/// <summary>
	/// Seconds between dealt cards; setGameSpeed resets it, and flips use half of it.
	/// </summary>
	float cDrawDelay = 0.2f;
	float AutoBetDelay = 0.3f;
	float AddCoinSpeed = 0.3f;
	/// <summary>
	/// Countdown for the next single credit Update moves from CoinsToAdd.
	/// </summary>
	float AddCoinSpeedVar;
	public DisplayController_BP DisplayCon;
	public bool drawNext;
	int DisplayRows;
	/// <summary>
	/// True before the first five cards of a hand are dealt; DrawNext clears it once they are.
	/// </summary>
	bool firstDraw = true;
	public GameObject txGameOver;
	public Sprite CardBackImage;
	public GameObject[] CardPanels;
	public Sprite[] CardImages;
	/// <summary>
	/// Rank letters indexed by rank minus one, so an ace is "A" and ten is "T".
	/// </summary>
	string[] cFaceValue = {"A", "2", "3", "4", "5", "6", "7", "8", "9", "T", "J", "Q", "K"};
	public Text HandNotification;
	public Text WonAmount;
	public Text Credits;
	public Text Wager;
	int basePay = 0;
	int betAmount = 0;
	/// <summary>
	/// Hand ranks as letters in ascending order, e.g. "ATJQK"; the scoring regexes depend on this
	/// sorted order.
	/// </summary>
	string alphaMyHand = string.Empty;
	Animator GameOverAnim;
	Animator ToastAnimator;
	Animator WinTextAnim;
	string ToastText = string.Empty;
	/// <summary>
	/// Paytable row for the scored hand; DisplayRows + 1 means no row.
	/// </summary>
	int Hand2Highlight = 0;
	/// <summary>
	/// Sorted ranks 1 to 13 of the current hand, used by isFullHouse.
	/// </summary>
	int[] target;
	float nextUsage = 0;
	/// <summary>
	/// Position in the shuffled cardStack of the next card to deal; the second draw carries on from
	/// the same shuffle.
	/// </summary>
	int handIndex = 0;
	List<int> deckList;
	List<string> suitValues;
	/// <summary>
	/// Slot indices 0 to 4 still to be dealt or replaced; holding a card removes its index.
	/// </summary>
	List<int> dealList;
	List<int> flipList;
	int[] cardStack;
	int[] myHand;
	int[] heldCards;
	#endregion

	#region Drawing Cards
	/// <summary>
	/// Resets dealList to all five slots, so each slot is replaced unless it is held.
	/// </summary>
	void DrawAll(){
		DoGameOverAnim(false);
		dealList.Clear();
		for(int x=0; x<5; x++){ dealList.Add(x); }
	}

	/// <summary>
	/// After a finished round this flips all cards face down and deals anew; otherwise NewHand does
	/// the first deal or the draw.
	/// </summary>
	public void DoDrawings(){
		DisableDraws();
		DisableButtons(false);
		if(!firstDraw && endRound){ StartFlip(true); } else { NewHand(); }
	}

	public void NewHand(){
		DisableDraws();
		CardsEnabled(false);
		
		// First deal: reset the hand and deck position, reshuffle, then deal a card every
		// cDrawDelay seconds.
		if(firstDraw){
			DrawAll();
			Credits.text = MyCredits.ToString("n0");
			WonAmount.text = string.Empty;
			basePay = 0;
			handIndex = 0;
			myHand = new int[5];
			cDrawingIndex = 0;
			handIndex = 0;
			ShuffleDeck();
			endRound = false;
			isDrawing = true;
			DisableDraws();
			InvokeRepeating("DrawNext", 0.2f, cDrawDelay);
		} else { StartFlip(false); }
	}

	/// <summary>
	/// Called repeatedly by InvokeRepeating; each call fills the next slot in dealList from
	/// cardStack until dealList is empty.
	/// </summary>
	public void DrawNext(){
		if(isDrawing){
			if(dealList.Count >= 1){
				cDrawingIndex = dealList[0];
				dealList.RemoveAt(0);
				myHand[cDrawingIndex] = cardStack[handIndex];
				handIndex++;
				ShowCard(cDrawingIndex);		
			}
		}
		// This check runs before firstDraw is cleared on the next line, so the initial deal never
		// sets endRound; only the second draw does.
		if(!firstDraw && dealList.Count == 0){ endRound = true; CardsEnabled(false);}
		// After the initial deal, cards become clickable for holding.
		if(firstDraw && dealList.Count == 0){ CardsEnabled(true); firstDraw = false; }
		if(dealList.Count == 0){ 
			isDrawing = false; CancelInvoke("DrawNext"); alphaMyHand = string.Empty;
			target = new int[5]; System.Array.Copy(myHand, target, 5);
			// Card numbers become ranks and are sorted, e.g. cards 27, 10 and 26 become ranks 1,
			// 10 and 13.
			for(int x=0; x<5; x++){ target[x] = actualValue(target[x]); }		System.Array.Sort(target);
			for (int x=0; x<5; x++){ alphaMyHand += cFaceValue[actualValue(target[x])-1]; }
			// Refills dealList for the next draw, so any slot not held by toggleHold is replaced.
			DrawAll();
			EnableDraws();

			EvaluateHand();
		}
	}

	/// <summary>
	/// Scores the current hand. After the first deal it only announces the made hand; after the
	/// second draw it pays out and ends the round.
	/// </summary>
	void EvaluateHand(){
		CardsEnabled(!endRound);
		
		// Pay per bet credit; the total win is basePay times betAmount.
		basePay = CheckForWins();
		// Rows outside the table, such as the DisplayRows + 1 default, are not highlighted.
		if(Hand2Highlight<DisplayRows){ DisplayCon.HighLightRow(Hand2Highlight); }
		if(!endRound && ToastText != string.Empty){ ToastMessage(ToastText, true); myAudio.PlayOneShot(aHand, myVolume); }
		if(endRound){
			
			StartCoroutine(GameOverBanner(0.5f));
			DisableButtons(true);
			SetExtraButtons(true);
			UpdateBetButton();
			
			
			if(basePay != 0) {
				if(Hand2Highlight==0){ 
					myAudio.PlayOneShot(aRoyalFlush, myVolume);
				}
				myAudio.PlayOneShot(aTokenCount, myVolume);
				ToastMessage(ToastText, true);
				// Saves the balance before winnings are counted; Update saves again once
				// CoinsToAdd runs out.
				SaveCredits(MyCredits);
				Credits.text = MyCredits.ToString("n0");
				if(!FakeHand){ Credits.GetComponent<Animator>().SetBool("Bounce2", true); CoinAudio.Play(); }
				// Example: a straight in BonusPoker pays 5, so a bet of 3 shows "WIN 15".
				WonAmount.text = "WIN " + basePay * betAmount;
				if(!FakeHand){ CoinsToAdd = basePay * betAmount; }
				
				WinTextAnim.SetTrigger("Pulse");
				ResetBet();
			} else { ResetBet(); }
			// Controls stay off only when there are no credits left and no winnings are still
			// counting in; else the bet can be raised, on those winnings too.
			if(MyCredits<=0 && CoinsToAdd==0){ SetAllButtonsOff(); } else { btRaiseBet.interactable = true; }
		}
	}

	/// <summary>
	/// Queues the face-down flip of the slots in dealList. With newhand, dealList holds all five
	/// slots after the last DrawNext, so every card is flipped before NewHand deals again.
	/// </summary>
	void StartFlip(bool newhand){
		flipList.AddRange(dealList);
		flipList.Sort();
		if(!newhand){ InvokeRepeating("_FlipCards", 0.2f, cDrawDelay/2);  } else { DrawAll(); InvokeRepeating("_FlipCardsForNewHand", 0.2f, cDrawDelay/2); }
	}

	/// <summary>
	/// Turns one unheld card face down per call, then starts DrawNext at half the usual delay to
	/// draw replacements.
	/// </summary>
	void _FlipCards(){
		if(flipList.Count >= 1){
			cDrawingIndex = flipList[0];
			flipList.RemoveAt(0);
			GameObject showMe = CardPanels[cDrawingIndex].transform.Find("CardImage").gameObject;
			showMe.GetComponent<Image>().sprite = CardBackImage;
		}
		if(flipList.Count==0){
			CancelInvoke("_FlipCards");
			isDrawing = true;
			InvokeRepeating("DrawNext", 0.2f, cDrawDelay/2);			
		}
	}

	/// <summary>
	/// Flips one card and clears its HELD label per call, then restores the first-deal state and
	/// calls NewHand.
	/// </summary>
	void _FlipCardsForNewHand(){
		if(flipList.Count >= 1){
			cDrawingIndex = flipList[0];
			flipList.RemoveAt(0);
			GameObject showMe = CardPanels[cDrawingIndex].transform.Find("CardImage").gameObject;
			showMe.GetComponentInChildren<Text>().text = string.Empty;
			showMe.GetComponent<Image>().sprite = CardBackImage;
		}
		if(flipList.Count==0){
			CancelInvoke("_FlipCardsForNewHand");
			isDrawing = true;
			endRound = false;
			firstDraw = true;
			NewHand();
		}
	}

	/// <summary>
	/// Toggles a slot between held and to-be-replaced; the slot's index leaves dealList when held
	/// and returns when released.
	/// </summary>
	public void toggleHold(int whichcard){
		GameObject showMe = CardPanels[whichcard].transform.Find("CardImage").gameObject;
		myAudio.PlayOneShot(aCardPress, myVolume);
		int index = dealList.IndexOf(whichcard);
		if(index != -1){
			showMe.GetComponentInChildren<Text>().text = "HELD";
			dealList.RemoveAt(index);
		} else {
			showMe.GetComponentInChildren<Text>().text = string.Empty;
			dealList.Add(whichcard);
		}
		dealList.Sort();
		
	}
	
	#endregion

	#region Base Functions
	/// <summary>
	/// Creates the lists and the ordered deck 1 to 52 before Start runs; ShuffleDeck later reorders
	/// this same array in place.
	/// </summary>
	void Awake(){
		DisplayCon.ClearHighAllHighlights();
		DisplayRows = DisplayCon.ValidRows();
		deckList = new List<int>();
		dealList = new List<int>();
		flipList = new List<int>();
		suitValues = new List<string> { "H", "S", "C", "D", "-" };
		myHand = new int[5];
		cardStack = new int[52];
		heldCards = new int[5];

		for(int x=0; x<52; x++){
			cardStack[x] = x+1;
		}

		txGameOver.GetComponent<Text>().text = "PLACE YOUR BET";
		txGameOver.GetComponent<Text>().fontSize = 123;
		GameOverAnim = txGameOver.GetComponent<Animator>();
		ToastAnimator = HandNotification.GetComponent<Animator>();

		Credits.text = MyCredits.ToString("n0");
		Wager.text = betAmount.ToString();
	}

	void DoGameOverAnim(bool onoff){
		CardsEnabled(false);
		// The out-of-tokens text only replaces the banner when it is being shown and the balance
		// is empty.
		if(MyCredits<=0 && onoff){
			btMenu.GetComponent<Animator>().SetBool("Animate", true);
			txGameOver.GetComponent<Text>().fontSize = 80;
			txGameOver.GetComponent<Text>().text = "YOU'RE OUT OF TOKENS!\nREFILL TOKENS FROM MAIN MENU";
		}
		txGameOver.SetActive(onoff);
		GameOverAnim.SetBool("GameOver", onoff);
	}

	/// <summary>
	/// Turning buttons on only enables raise-bet while credits remain; turning them off always
	/// disables it.
	/// </summary>
	void DisableButtons(bool state){
		if(state){ if(MyCredits > 0){ btRaiseBet.interactable = true; } } else { btRaiseBet.interactable = false; }
		for(int x=0; x<btDisableMe.Length; x++){ btDisableMe[x].interactable = state; }
	}

	void SetExtraButtons(bool state){
		btSpeed.interactable = state;
		btMenu.interactable = state;
	}

	/// <summary>
	/// Leaves only the menu usable, so the player can still leave to refill tokens.
	/// </summary>
	void SetAllButtonsOff(){
		btSpeed.interactable = false;
		btMenu.interactable = true;
		btMute.interactable = false;
		btMaxDeal.interactable = false;
		PulseMax(false);
		btDeal.interactable = false;
		PulseDeal(false);
		btRaiseBet.interactable = false;
	}

	void Start () {
		myAudio = GetComponent<AudioSource>();
		WinTextAnim = WonAmount.GetComponent<Animator>();
		ManagePreferences();
		LoadPrefs();
		// A missing or negative saved balance loads as 0 before GivenCredits is added.
		if(GivenCredits>0){ MyCredits = LoadCredits() + GivenCredits; SaveCredits(MyCredits); } else { MyCredits = LoadCredits(); }
		ResetBet();
		DoGameOverAnim(true);
		UpdateBetButton();
		DisplayCon.HighLightColumn(betAmount-1);
		firstDraw = true;
		endRound = false;
		AddCoinSpeedVar = AddCoinSpeed;
		if(MyCredits<=0){ SetAllButtonsOff(); }
	}
	
	void ShowCard(int index){
		myAudio.PlayOneShot(aDeal, myVolume);
		GameObject showMe = CardPanels[index].transform.Find("CardImage").gameObject;
		// Card numbers 1 to 52 map to sprites 0 to 51.
		showMe.GetComponent<Image>().sprite = CardImages[myHand[index]-1];
	}

	void ToastMessage(string msg, bool fade){
		HandNotification.text = msg;
		HandNotification.enabled = true;
		if(fade){ ToastAnimator.SetBool("Zoom", true); }
	}
	
	/// <summary>
	/// Turns a card number into a rank from 1 to 13: 27 gives 1 (ace), 26 gives 13 (king).
	/// </summary>
	int actualValue(int v){
		if(v==13){ return 13; }
		if(v%13==0){ return 13; } else { return v%13; }
	}

	/// <summary>
	/// Fisher-Yates shuffle: each step swaps the last unshuffled slot with a random slot at or
	/// before it; Random.Range with ints excludes its upper bound, so r runs from 0 to x-1.
	/// </summary>
	public void ShuffleDeck(){
		myAudio.PlayOneShot(aShuffle, myVolume);
		for(int x=cardStack.Length; x>1; x--){
			int r = Random.Range(0, x);
			int t = cardStack[r];
			cardStack[r] = cardStack[x-1];
			cardStack[x-1] = t;
		}
	}

	void ResetBet(){
		betAmount = 0;
		Wager.text = betAmount.ToString();
		PulseDeal(false);
		btDeal.interactable = false;
	}

	void UpdateBetButton(){
		Wager.text = betAmount.ToString();
		DisplayCon.HighLightColumn(betAmount-1);
		Credits.text = MyCredits.ToString("n0");
	}

	/// <summary>
	/// Moves all pending winnings into MyCredits at once and stops the count sound and animation.
	/// </summary>
	void InstantCredits(){
		if(CoinsToAdd >= 1){
			CoinAudio.Stop();
			AddCoinSpeedVar = 20f;
			MyCredits += CoinsToAdd;
			CoinsToAdd = 0;
			Credits.GetComponent<Animator>().SetBool("Bounce2", false);
			SaveCredits(MyCredits);
			AddCoinSpeedVar = AddCoinSpeed;
		}
	}
	
	/// <summary>
	/// Each call raises the bet by one and costs one credit, up to 5. Reaching 5 deals at once.
	/// When no raise is possible, any running AutoBet repeat stops.
	/// </summary>
	public void RaiseBet(){
		InstantCredits();
		WonAmount.text = string.Empty;
		if(betAmount<5 && MyCredits > 0){
			DisplayCon.ClearCurrentRow();
			DoGameOverAnim(false);
			
			betAmount++;
			myAudio.PlayOneShot(aBetUp, myVolume);
			MyCredits -= 1;
			SaveCredits(MyCredits);
			btDeal.interactable = true;
			PulseDeal(true);
			if(betAmount==5){ DoDrawings(); }
		} else { CancelInvoke("AutoBet"); }
		UpdateBetButton();
		if(betAmount>0){ SetExtraButtons(false); }
	}
	#endregion

	#region Score Hand
	/// <summary>
	/// Only JacksOrBetter and BonusPoker are scored here; Challenge always pays 0.
	/// </summary>
	int CheckForWins(){
		
		if(GameLogic==GameType.JacksOrBetter || GameLogic==GameType.BonusPoker){ return Score_Hand_BP(); }
		return 0;
		
	}

	/// <summary>
	/// Tests hands from best to worst and returns the first match's pay per credit, setting the
	/// toast text and paytable row on the way. Row numbers differ between BonusPoker and
	/// JacksOrBetter because BonusPoker has three four-of-a-kind rows.
	/// </summary>
	int Score_Hand_BP(){
		HandNotification.text = string.Empty;
		ToastText = string.Empty;
		DisplayCon.ClearCurrentRow();
		Hand2Highlight = DisplayRows + 1;
		if(isStraight(alphaMyHand) && isFlush()){
			// With the sorted order, A first and K last in a straight flush can only be "ATJQK".
			if(alphaMyHand.Substring(0, 1)=="A" && alphaMyHand.Substring(alphaMyHand.Length-1, 1)=="K"){ 
				if(GameLogic==GameType.BonusPoker){ 
					ToastText = "-{ ROYAL FLUSH }-";
					Hand2Highlight = 0;
					// A royal flush pays 800 per credit at the full bet of 5 and 250 otherwise,
					// e.g. 4000 in all at bet 5 and 1000 at bet 4.
					if(betAmount==5){ return 800; } else { return 250; }
				} else if (GameLogic==GameType.JacksOrBetter) {
					ToastText = "-{ ROYAL FLUSH }-";
					Hand2Highlight = 0;
					if(betAmount==5){ return 800; } else { return 250; }
				} else if (GameLogic == GameType.Challenge){ 
					ToastText = "-{ ROYAL FLUSH }-";
					Hand2Highlight = 0;
					if(betAmount==5){ return 800; } else { return 250; }
				} else { return 0; }
			} else { 
				if(GameLogic==GameType.BonusPoker){ 
					ToastText = "STRAIGHT FLUSH";
					Hand2Highlight = 1;
					return 50;
				} else if (GameLogic==GameType.JacksOrBetter) {
					ToastText = "STRAIGHT FLUSH";
					Hand2Highlight = 1;
					return 50;
				} else if (GameLogic == GameType.Challenge){
					ToastText = "STRAIGHT FLUSH";
					Hand2Highlight = 1;
					return 50;
				}else { return 0; }
			}
		} else if(isFour(alphaMyHand)){
			if(GameLogic==GameType.JacksOrBetter){
					Hand2Highlight = 2;
					ToastText = "4 OF A KIND";
					return 25;	
			} else if (GameLogic == GameType.Challenge){
					Hand2Highlight = 2;
					ToastText = "4 OF A KIND";
					return 25;	
			} else {
				// BonusPoker pays four aces 150, four 2s, 3s or 4s 80, and four 5s through kings
				// 50.
				if(alphaMyHand.IndexOf("AAAA")>=0){ Hand2Highlight = 2; ToastText = "4 OF A KIND - ACES!"; return 150;	}
				Match m = Regex.Match(alphaMyHand, "(2222|3333|4444)");
				if (m.Success){ Hand2Highlight = 3; ToastText = "4 OF A KIND - 2's, 3's, 4's"; return 80; }
				Match m2 = Regex.Match(alphaMyHand, "(5555|6666|7777|8888|9999|TTTT|JJJJ|QQQQ|KKKK)");
                if (m2.Success){ Hand2Highlight = 4; ToastText = "4 OF A KIND - 5's thru K's"; return 50; }		
				return 0;	
			}
		}else if(isFullHouse(alphaMyHand)){
			if(GameLogic==GameType.BonusPoker){
				Hand2Highlight = 5;
				ToastText = "FULL HOUSE"; return 9;
			} else if (GameLogic == GameType.JacksOrBetter) {
				Hand2Highlight = 3;
				ToastText = "FULL HOUSE"; return 8;
			} else if (GameLogic == GameType.Challenge) {
				Hand2Highlight = 3;
				// Sorting keeps equal ranks next to each other, which the letter regexes below
				// rely on.
				ToastText = "FULL HOUSE"; return 8;
			}
		}else if(isFlush()){
			if(GameLogic==GameType.BonusPoker){
				Hand2Highlight = 6;
				ToastText = "FLUSH!"; return 7;
			} else if (GameLogic == GameType.Challenge) {
				Hand2Highlight = 4;
				ToastText = "FLUSH!"; return 5;
			} else if (GameLogic == GameType.JacksOrBetter) {
				Hand2Highlight = 4;
				ToastText = "FLUSH!"; return 5;
			} else { return 0; }
		}else if(isStraight(alphaMyHand)){
			if(GameLogic==GameType.BonusPoker){
				Hand2Highlight = 7;
				ToastText = "STRAIGHT"; return 5;
			} else if(GameLogic == GameType.Challenge) {
				Hand2Highlight = 5;
				ToastText = "STRAIGHT"; return 4;
			} else if(GameLogic == GameType.JacksOrBetter) {
				Hand2Highlight = 5;
				ToastText = "STRAIGHT"; return 4;
			} else { return 0; }
		}else if(isThree(alphaMyHand)){
			if(GameLogic==GameType.BonusPoker){
				Hand2Highlight = 8;
				ToastText = "3 OF A KIND"; return 3;
			} else if (GameLogic == GameType.Challenge) {
				Hand2Highlight = 6;
				ToastText = "3 OF A KIND"; return 3;
			} else if (GameLogic == GameType.JacksOrBetter) {
				Hand2Highlight = 6;
				ToastText = "3 OF A KIND"; return 3;
			}else { return 0; }	
		}else if(isTwoPair(alphaMyHand)){ 
			if(GameLogic==GameType.BonusPoker){
				Hand2Highlight = 9;
				ToastText = "TWO PAIR"; return 1;
			} else if (GameLogic == GameType.Challenge) {
				Hand2Highlight = 7;
				ToastText = "TWO PAIR"; return 2;
			} else if (GameLogic == GameType.JacksOrBetter) {
				Hand2Highlight = 7;
				ToastText = "TWO PAIR"; return 2;
			} else { return 0; }
		}else { if((GameLogic == GameType.JacksOrBetter || GameLogic == GameType.BonusPoker) && isPair(alphaMyHand)){
				if(GameLogic==GameType.BonusPoker){
					Hand2Highlight = 10;
					ToastText = "JACKS OR BETTER"; return 1;
				} else if (GameLogic == GameType.Challenge) {
					Hand2Highlight = 8;
					ToastText = "JACKS OR BETTER"; return 1;
				} else if (GameLogic == GameType.JacksOrBetter) {
					Hand2Highlight = 8;
					ToastText = "JACKS OR BETTER"; return 1;
				} else { return 0; }
			}
		}
		
		return 0;
	}
	
	/// <summary>
	/// True when all five card numbers fall in the same block of 13, e.g. 14 to 26, which is one
	/// suit.
	/// </summary>
	private bool isFlush(){
		bool mflush = false;
		for(int x=0; x<4; x++){
			int testit = 13 * x;
			for(int y=0; y<5; y++){
				// A card outside the block ends this suit's test, which then moves on to the next
				// block.
				if(myHand[y]-testit<1 || myHand[y]-testit>13){mflush=false; break;} else { mflush = true; }
			}
			if(mflush){ break; }
		}
		return mflush;
	}
	
	private bool isStraight(string hand){
		// Matches the sorted rank string; ace-high is "ATJQK" because the ace sorts first.
		Match m = Regex.Match(hand, "(A2345|23456|34567|45678|56789|6789T|789TJ|89TJQ|9TJQK|ATJQK)");
		if (m.Success){ return true; }
		return false;
    }

	private bool isThree(string hand){
		// Three equal letters in a row; four of a kind also matches, so isFour is checked first.
		Match m = Regex.Match(hand, @".*(\w)\1\1.*");
		if (m.Success){ return true; }
		return false;
	}

	private bool isFour(string hand){
		Match m = Regex.Match(hand, @".*(\w)\1{3}");
		if (m.Success){ return true; }
		return false;
	}

	private bool isTwoPair(string hand){
		// Two runs of equal letters. Higher hands that also match are tested before this.
		Match m = Regex.Match(hand, @".*(\w)\1.*(\w)\2.*");
		if (m.Success){ return true; }
		return false;
	}

	private bool isFullHouse(string hand){
		// The sorted ranks are either three then two equal (e.g. 5,5,5,9,9) or two then three.
		if(target[0]==target[1] && target[2]==target[1] && target[3]==target[4]){ return true; }
		if(target[0]==target[1] && target[2]==target[3] && target[3]==target[4]){ return true; }
		return false;
	}

	private bool isPair(string hand){
		Match m = Regex.Match(hand, @".*(\w)\1.*");
		if (m.Success){
			// Only pairs of aces, jacks, queens or kings count; tens and lower never pay.
			if(alphaMyHand.IndexOf("AA")>=0 || alphaMyHand.IndexOf("JJ")>=0 || alphaMyHand.IndexOf("QQ")>=0 || alphaMyHand.IndexOf("KK")>=0){
				return true;
			}
		}
		return false;
	}

	private void CardsEnabled(bool yesno){
		for(int x=0; x<5; x++){
			GameObject showMe = CardPanels[x].transform.Find("CardImage").gameObject;
			showMe.GetComponent<Button>().interactable = yesno;
		}
	}
#endregion

	#region Coroutines
	/// <summary>
	/// Waits, then shows the end-of-round banner only once the first deal has happened.
	/// </summary>
	IEnumerator GameOverBanner(float delayTime){
		yield return new WaitForSeconds(delayTime);
		DoGameOverAnim(firstDraw == false);
	}
	#endregion

	/// <summary>
	/// Counts one pending credit into MyCredits each AddCoinSpeed seconds; the last one stops the
	/// sound and animation and saves the balance.
	/// </summary>
	void Update () {
		AddCoinSpeedVar -= Time.deltaTime;
		if(AddCoinSpeedVar <= 0){
			if(CoinsToAdd>0){
				MyCredits += 1;
				CoinsToAdd -=1;
				if(CoinsToAdd==0){
					CoinAudio.Stop();
					Credits.GetComponent<Animator>().SetBool("Bounce2", false);
					SaveCredits(MyCredits);
				}
			}
			AddCoinSpeedVar = AddCoinSpeed;
		}
		Credits.text = MyCredits.ToString("n0");
	}

	#region Options
	public void ManagePreferences(){
		// Without a saved balance, shows an error toast and zeroes credits.
		if(!PlayerPrefs.HasKey("TGC")){ ToastMessage("Error Reading Settings", false); MyCredits = 0; }
	}

	int LoadCredits(){ int result = PlayerPrefs.GetInt("TGC", 0); if(result<0){result = 0;} return result; }

	void LoadPrefs(){
		GameSpeed = PlayerPrefs.GetInt("GES", 0);
		// A stored 0, which is also the default, means muted; Mute writes 0 when muting.
		Muted = PlayerPrefs.GetInt("AUD", 0)==0;
		SpeakerIcon.sprite = Muted ? SpeakerIcons[0] : SpeakerIcons[1];
		SpeedIcon.sprite = SpeedIcons[GameSpeed];
		myAudio.mute = Muted;
		CoinAudio.mute = Muted;
		setGameSpeed();
	}

	/// <summary>
	/// Reads the value back after writing it; a mismatch shows an error toast and zeroes MyCredits.
	/// </summary>
	public void SaveCredits(int credits){ PlayerPrefs.SetInt("TGC", credits); if(PlayerPrefs.GetInt("TGC")!=credits){ ToastMessage("Error Reading Settings", false); MyCredits = 0; }}
	#endregion

	#region PulseButtons
	void PulseDeal(bool state){ btDeal.GetComponent<Animator>().SetBool("Pulse", state); }
	void PulseMax(bool state){ btMaxDeal.GetComponent<Animator>().SetBool("Pulse", state); }
	#endregion

	#region DrawButtons
	void DisableDraws(){
		PulseDeal(false);
		btDeal.interactable = false; btMaxDeal.interactable = false;
	}

	void EnableDraws(){
		PulseDeal(true);
		btDeal.interactable = true;
	}
	#endregion
	
	#region Button Clicks
	public void JustCallDoDrawings(){myAudio.PlayOneShot(aButton, myVolume); DoDrawings();}
	public void CheatCredits(){InstantCredits(); myAudio.PlayOneShot(aButton, myVolume); }
	/// <summary>
	/// Calls RaiseBet every AutoBetDelay seconds; RaiseBet cancels the repeat once the bet can no
	/// longer rise.
	/// </summary>
	public void StartAutoBet(){ myAudio.PlayOneShot(aButton, myVolume); InvokeRepeating("AutoBet", 0.1f, AutoBetDelay); }
	public void AutoBet(){RaiseBet();}
	public void MainMenu(){InstantCredits(); myAudio.PlayOneShot(aButton, myVolume); SceneManager.LoadScene("Menu"); }
	public void OptionsMenu(){InstantCredits(); myAudio.PlayOneShot(aButton, myVolume); }

	/// <summary>
	/// Cycles the speed level through the SpeedIcons entries and saves it.
	/// </summary>
	public void ChangeSpeed(){
		GameSpeed++;
		if(GameSpeed>SpeedIcons.Length-1){GameSpeed = 0;}
		SpeedIcon.sprite = SpeedIcons[GameSpeed];
		PlayerPrefs.SetInt("GES", GameSpeed);
		setGameSpeed();
	}

	public void Mute(){
		Muted = !Muted;
		SpeakerIcon.sprite = Muted ? SpeakerIcons[0] : SpeakerIcons[1];
		myAudio.mute = Muted;
		CoinAudio.mute = Muted;
		PlayerPrefs.SetInt("AUD", Muted ? 0 : 1);
	}

	/// <summary>
	/// Higher levels shorten every delay: level 0 gives 0.3 s per card and 0.12 s per credit, level
	/// 2 gives 0.1 s and 0.04 s.
	/// </summary>
	private void setGameSpeed(){
		cDrawDelay = 0.1f * (3-GameSpeed);
		AddCoinSpeed = 0.04f * (3-GameSpeed);
		AutoBetDelay = 0.1f * (3-GameSpeed);
	}
	#endregion

	#region Tooltips
	/// <summary>
	/// Spawns a tip from TipPrefab and passes it the message and how long it stays open.
	/// </summary>
	void ShowTip(string message, float closetime){
		GameObject newTip = Instantiate(TipPrefab);
		PopupTip tip = newTip.GetComponent<PopupTip>();
		tip.DoTip(message, closetime);
	}
	#endregion
}

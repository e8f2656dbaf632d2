/*
 * Runs a five-card draw poker game with a timed side challenge, and keeps credits, settings and
 * challenge progress in PlayerPrefs. RaiseBet takes one credit per bet step. DoDrawings then deals
 * five cards from a reshuffled 52-card stack, or flips and replaces the cards not held, one card
 * per InvokeRepeating tick. dealList and flipList carry the slots still to replace, and the
 * firstDraw and endRound flags tell each step whether it deals, draws or starts over. At round end
 * the payout is queued in CoinsToAdd, which Update counts in one token at a time, while
 * FixedUpdate runs the challenge clock.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using System;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;


/// <summary>
/// Start fetches the AudioSource on this same object for all one-shot sounds.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class CardEngine_CP : MonoBehaviour
{
    #region  CHALLENGE
    /// <summary>
    /// A fixed challenge entry. It holds the text shown, the bonus paid, the minutes allowed
    /// (LoadChallenge adds TimeAllowed as minutes to the end time), the number of matching hands
    /// needed, and the hand code that Score_Hand_BP compares with CHType.
    /// </summary>
    private struct Challenge
    {
        string toDO;
        int reward;
        int timeAllowed;
        int goals;
        /// <summary>
        /// Hand codes as Score_Hand_BP checks them: 1 three of a kind, 2 jacks or better, 3 four of
        /// a kind, 4 two pair, 5 straight, 6 flush, 7 full house, 8 straight flush, 9 royal flush.
        /// </summary>
        int handtype;

        public Challenge(string _todo, int _Reward, int _TimeAllowed, int _Goals, int hand)
        {
            toDO = _todo;
            reward = _Reward;
            timeAllowed = _TimeAllowed;
            goals = _Goals;
            handtype = hand;
        }
        public string ToDo { get { return toDO; } }
        public int Reward { get { return reward; } }
        public int TimeAllowed { get { return timeAllowed; } }
        public int Goals { get { return goals; } }
        public int HandType { get { return handtype; } }

    }
    #endregion
    #region VARIABLES

    /// <summary>
    /// LoadChallenge picks from this list by random index and saves that index under "CGT". A saved
    /// index therefore refers to a position here, and reordering the entries changes which
    /// challenge a saved game resumes.
    /// </summary>
    List<Challenge> MyChallenges = new List<Challenge>
    {
        new Challenge("Get 5 - <b>'3 OF A KIND'</b> in 15 Minutes.",50, 15, 5, 1),
        new Challenge("Get 2 - <b>'3 OF A KIND'</b> in 10 Minutes.",30, 10, 2, 1),
        new Challenge("<b>'3 OF A KIND' PAYS DOUBLE!</b>",15, 5, 1, 1),
        new Challenge("Get 5 - <b>'PAIR of JACKS OR BETTER'</b> in 5 Minutes.",50, 5, 5, 2),
        new Challenge("Get 10 - <b>'PAIR of JACKS OR BETTER'</b> in 9 Minutes.",50, 9, 10, 2),
        new Challenge("Get 1 - <b>'4 OF A KIND'</b> in 30 Minutes.",75, 30, 1, 3),
        new Challenge("Get 1 - <b>'4 OF A KIND'</b> in 15 Minutes.",105, 15, 1, 3),
        new Challenge("<b>'4 OF A KIND' PAYS DOUBLE!</b>",125, 25, 1, 3),
        new Challenge("Get 4 - <b>'TWO PAIR'</b> in 10 Minutes.",35, 10, 4, 4),
        new Challenge("Get 6 - <b>'TWO PAIR'</b> in 10 Minutes.",55, 10, 6, 4),
        new Challenge("<b>'TWO PAIR' PAYS DOUBLE!</b>",10, 5, 1, 4),
        new Challenge("Get 2 - <b>'STRAIGHT'</b> in 30 Minutes.",65, 30, 2, 5),
        new Challenge("<b>'STRAIGHT' PAYS DOUBLE!</b>",20, 10, 1, 5),
        new Challenge("Get 2 - <b>'FLUSH'</b> in 30 Minutes.",80, 30, 2, 6),
        new Challenge("<b>'FLUSH' PAYS DOUBLE!</b>",25, 15, 1, 6),
        new Challenge("<b>'FULL HOUSE' PAYS DOUBLE!</b>",40, 20, 1, 7),
        new Challenge("Get 2 - <b>'FULL HOUSE'</b> in 30 Minutes.",50, 30, 2, 7),
        new Challenge("<b>'STRAIGHT FLUSH' PAYS DOUBLE!</b>",250, 30, 1, 8),
        new Challenge("<b>'ROYAL FLUSH' PAYS DOUBLE!</b>",4000, 35, 1, 9)
    };


    /// <summary>
    /// Holds the active entry. LoadChallenge copies its Goals into Goal2Reach and its HandType into
    /// CHType, so scoring and progress read those fields.
    /// </summary>
    Challenge CurrentChallenge = new Challenge();

    #region Tip Controls
    public GameObject TipPrefab;
    public float DefaultCloseTime = 2;
    #endregion


    #region General Parameters
    [Header("General Parameters")]
    private float myVolume = 1;
    /// <summary>
    /// Loaded from and saved to the "TGC" key. Each bet step takes one credit, and winnings come in
    /// through CoinsToAdd.
    /// </summary>
    public int MyCredits = 0;
    public int GivenCredits;
    /// <summary>
    /// Winnings not yet counted in. Update moves one per tick into MyCredits, and InstantCredits
    /// moves the whole rest at once.
    /// </summary>
    public int CoinsToAdd = 0;
    private bool Muted;
    private int GameSpeed = 0;
    private bool FakeHand = false;
    public bool ALLOWFAKEHANDS = false;
    public bool forceNew = false;
    #endregion

    #region Challenge Hooks
    [Header("Challenge Hooks")]
    public Text cReward;
    public Text cMessage;
    public Text cProgress;
    public Text TimeRemain;

    /// <summary>
    /// Matching end-of-round hands for the current challenge, saved under "CCC" so that progress
    /// survives a restart.
    /// </summary>
    public int GoalCount = 0;
    private int CHType = 0;
    private int Goal2Reach = 0;

    /// <summary>
    /// Time at which the current challenge runs out, stored as DateTime.ToBinary text under "CTS".
    /// </summary>
    private DateTime EndTime;
    int lastChallenge = 0;
    #endregion

    #region Speed Controls
    /// <summary>
    /// Seconds between card steps. LoadPrefs and ChangeSpeed recalculate all three delays from
    /// GameSpeed through setGameSpeed.
    /// </summary>
    private float cDrawDelay = 0.2f;
    float AutoBetDelay = 0.3f;
    float AddCoinSpeed = 0.3f;
    #endregion

    #region Button Hooks
    [Header("Button Hooks")]
    public Button btRaiseBet;
    public Button[] btDisableMe;
    public Button btDeal;
    public Button btMaxDeal;
    public Button btMenu;
    public Button btSpeed;
    public Button btMute;
    #endregion

    #region Image Hooks
    [Header("Image Hooks")]
    public Sprite[] SpeedIcons;
    public Sprite[] SpeakerIcons;
    public Image SpeedIcon;
    public Image SpeakerIcon;
    #endregion

    #region Card Drawing Debug
    [Header("Card Drawing Debug")]
    private bool endRound = false;
    private bool isDrawing = false;
    private bool firstDraw = true;
    private int cDrawingIndex = 0;
    #endregion

    #region Audio Controls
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
    public AudioClip aChallenge;
    public AudioClip aNewChallenge;

    #endregion

    #region Misc
    [Header("Misc")]
    float AddCoinSpeedVar = 0.3f;
    public DisplayController_BP DisplayCon;
    public bool drawNext = false;
    private int DisplayRows = 0;
    public GameObject txGameOver;
    public Sprite CardBackImage;
    public GameObject[] CardPanels;//Hold the 5 card GameObjects
    public Sprite[] CardImages;//Images of cards
    public Text HandNotification;//Notifications for hand
    public Text WonAmount;//Won amount
    public Text Credits;//Credits
    public Text Wager;
    private string ToastText = string.Empty;
    private int basePay = 0;
    private int betAmount = 0;

    #endregion

    #region Hidden
    private Animator GameOverAnim;
    private Animator ToastAnimator;
    private Animator WinTextAnim;
    /// <summary>
    /// Paytable row to highlight, from 0 for a royal flush down to 8 for jacks or better.
    /// Score_Hand_BP starts it at DisplayRows + 1 for no win, which fails the row check in
    /// EvaluateHand.
    /// </summary>
    private int Hand2Highlight;
    /// <summary>
    /// Letters for face values 1 to 13 at index value - 1, so 1 maps to A and 10 to T.
    /// </summary>
    private string[] cFaceValue = new string[] { "A", "2", "3", "4", "5", "6", "7", "8", "9", "T", "J", "Q", "K" };
    /// <summary>
    /// Face letters of the hand sorted by value, e.g. "4JJQK". Equal faces sit next to each other,
    /// and the regex tests rely on that.
    /// </summary>
    private string alphaMyHand = string.Empty;
    /// <summary>
    /// Face values 1 to 13 of the final hand, sorted. isFullHouse reads this array directly.
    /// </summary>
    private int[] target;
    private float nextUsage = 0.0f;
    private int handIndex = 0;
    private List<int> deckList;
    private List<string> suitValues;
    /// <summary>
    /// Card slots 0 to 4 that the next dealing step replaces. toggleHold removes a held slot and
    /// adds it back when it is released.
    /// </summary>
    private List<int> dealList;
    private List<int> flipList;
    /// <summary>
    /// Card numbers 1 to 52, shuffled for each new hand. handIndex is the next unused position, so
    /// a replacement card never repeats a card already dealt in this hand.
    /// </summary>
    private int[] cardStack;
    /// <summary>
    /// Card number 1 to 52 in each slot. The blocks 1–13, 14–26, 27–39 and 40–52 are the suits for
    /// isFlush, and the number minus one indexes CardImages.
    /// </summary>
    private int[] myHand;
    private int[] heldCards;

    #endregion


    #endregion

    #region FUNCTIONS
    #region CARD ENGINE CODE
    /// <summary>
    /// Deals 5 card
    /// </summary>
    void DrawAll()
    {
        // Hides the banner, which also disables the cards, and resets dealList to all five slots.
        // The next dealing step then replaces every card the player does not hold.
        DoGameOverAnim(false);
        dealList.Clear();
        for (int i = 0; i < 5; i++)
        {
            dealList.Add(i);
        }
    }

    /// <summary>
    /// Do Drawings for id
    /// </summary>
    public void DoDrawings()
    {

        // Entry point for the deal button. After a finished round it flips all five cards and
        // starts a fresh hand. Otherwise NewHand either deals the opening five or draws
        // replacements for the slots left in dealList.
        DisableDraws();
        DisableButtons(false);//Disable bet and max bet
        if (!firstDraw && endRound)
        {
            StartFlip(true);
        }
        else
        {
            NewHand();
        }
    }

    /// <summary>
    /// On the opening deal it resets the hand, reshuffles and starts DrawNext. On the draw it hands
    /// over to StartFlip, which turns the non-held cards face down first.
    /// </summary>
    public void NewHand()
    {
        /*New Hand handles ALL new hand drawing*/
        DisableDraws();//Disable Draw Buttons
        CardsEnabled(false);//Disables Cards
        if (firstDraw)
        {
            DrawAll();//Draw all cards to start hand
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
            // DrawNext runs every half card delay until it cancels itself; at GameSpeed 0 that is
            // every 0.15 s.
            InvokeRepeating("DrawNext", 0.2f, cDrawDelay / 2f);
        }
        else
        {
            StartFlip(false);
        }
    }

    /// <summary>
    /// Each call takes the first slot from dealList, fills it with the next card from cardStack and
    /// shows it. When dealList is empty, it stops repeating, builds the sorted values and face
    /// string, refills dealList and scores the hand.
    /// </summary>
    public void DrawNext()
    {
        //Deal a card
        if (isDrawing && dealList.Count >= 1)
        {
            cDrawingIndex = dealList[0];
            dealList.RemoveAt(0);
            myHand[cDrawingIndex] = cardStack[handIndex];
            handIndex++;
            ShowCard(cDrawingIndex);
        }

        // This check must come before the firstDraw check. On the opening deal firstDraw is still
        // true here, so only the next branch runs and the round stays open. On the draw firstDraw
        // is already false, so the round ends.
        if (!firstDraw && dealList.Count == 0)
        {
            endRound = true;
            CardsEnabled(false);
        }

        if (firstDraw && dealList.Count == 0)
        {
            CardsEnabled(true);
            firstDraw = false;
        }
        //When we handed out all cards requested to draw
        if (dealList.Count == 0)
        {
            isDrawing = false;
            CancelInvoke("DrawNext");
            alphaMyHand = string.Empty;

            // Card numbers become values 1–13 and are sorted. For example, cards 27, 11, 24, 38,
            // 13 become 1, 11, 11, 12, 13 and the face string "AJJQK".
            target = new int[5];
            Array.Copy(myHand, target, 5);
            for (int i = 0; i < 5; i++) { target[i] = actualValue(target[i]); }
            Array.Sort(target);

            for (int i = 0; i < 5; i++) { alphaMyHand += cFaceValue[actualValue(target[i]) - 1]; }
            // Resets the slots so each one is replaced unless held. DrawAll disables the cards,
            // and EvaluateHand enables them again after the opening deal.
            DrawAll();
            EnableDraws();

            EvaluateHand();
        }
    }

    /// <summary>
    /// Scores the hand after each dealing step. After the opening deal it only names the hand.
    /// After the draw it saves goal progress, shows the banner, queues the payout and resets the
    /// bet.
    /// </summary>
    void EvaluateHand()
    {
        CardsEnabled(!endRound);
        // basePay is the multiple for one token, and each payout below multiplies it by betAmount.
        basePay = CheckForWins();

        if (Hand2Highlight < DisplayRows)//Do we have something
        {
            DisplayCon.HighLightRow(Hand2Highlight);//Highlight Winner
        }

        //When You Get Wins Etc..
        if (!endRound && ToastText != string.Empty)
        {
            ToastMessage(ToastText, true);
            myAudio.PlayOneShot(aHand, myVolume);
        }
        //Once we get done deciding our fate
        if (endRound)
        {
            // Score_Hand_BP has already counted this hand toward the goal, because endRound was
            // true when it ran.
            PlayerPrefs.SetInt("CCC", GoalCount);

            StartCoroutine(GameOverBanner(0.5f));
            DisableButtons(true);
            SetExtraButtons(true);
            UpdateBetButton();

            if (basePay != 0)
            {
                //Play Win
                if (Hand2Highlight == 0)//ROYAL FLUSH
                {
                    myAudio.PlayOneShot(aRoyalFlush, myVolume);
                }
                else
                {
                    myAudio.PlayOneShot(aTokenCount, myVolume);
                }
                ToastMessage(ToastText, true);

                SaveCredits(MyCredits);
                Credits.text = MyCredits.ToString("n0");
                if (!FakeHand)
                {
                    Credits.GetComponent<Animator>().SetBool("Bounce2", true);
                    CoinAudio.Play();
                }
                // The challenge bonus is only paid when the bet was the full five tokens, and only
                // when this winning round reaches the goal. Reaching the goal, at any bet, also
                // starts a new challenge.
                if (GoalCount >= Goal2Reach && betAmount == 5)
                {
                    myAudio.PlayOneShot(aChallenge, myVolume);
                    WonAmount.text = "WIN " + (basePay * betAmount) + " ( +" + CurrentChallenge.Reward + " )";
                    WinTextAnim.SetTrigger("Pulse");
                    if (!FakeHand)
                    {
                        CoinsToAdd = (basePay * betAmount) + CurrentChallenge.Reward;
                    }
                }
                else
                {
                    WonAmount.text = "WIN " + (basePay * betAmount);
                    WinTextAnim.SetTrigger("Pulse");
                    if (!FakeHand)
                    {
                        // For example, a full house (8) at a bet of 3 queues 24 tokens, which
                        // Update then counts in one at a time.
                        CoinsToAdd = basePay * betAmount;
                    }
                }
                if (GoalCount >= Goal2Reach)
                {
                    // Resets GoalCount to zero and picks a different challenge with a fresh timer.
                    LoadChallenge(true);
                }
                ResetBet();

            }
            else
            {
                ResetBet();
            }
            // The buttons are disabled only when no credits remain and no winnings are still
            // waiting to be counted in. Otherwise the bet can be raised, on those winnings too.
            if (MyCredits <= 0 && CoinsToAdd == 0)
            {
                SetAllButtonsOff();
            }
            else
            {
                btRaiseBet.interactable = true;
            }
        }
    }

    /// <summary>
    /// Copies the slots to replace into flipList in slot order. For a draw, only the non-held slots
    /// are flipped and then redrawn. For a new hand, dealList already holds all five slots from the
    /// end of the last draw, and DrawAll resets it again for the fresh deal.
    /// </summary>
    void StartFlip(bool newhand)
    {
        flipList.AddRange(dealList);
        flipList.Sort();
        if (!newhand)
        {
            // Flipping uses half the card delay. Once _FlipCards hands over, DrawNext runs at the
            // full cDrawDelay.
            InvokeRepeating("_FlipCards", 0.2f, cDrawDelay / 2f);
        }
        else
        {
            DrawAll();
            InvokeRepeating("_FlipCardsForNewHand", 0.2f, cDrawDelay / 2f);
        }
    }

    /// <summary>
    /// Turns one card face down per call. When flipList is empty, it cancels itself and starts
    /// DrawNext, so replacement cards only begin once every card to be replaced is face down.
    /// </summary>
    void _FlipCards()
    {
        if (flipList.Count >= 1)
        {
            cDrawingIndex = flipList[0];
            flipList.RemoveAt(0);
            GameObject cardimage = CardPanels[cDrawingIndex].transform.Find("CardImage").gameObject;
            cardimage.GetComponent<Image>().sprite = CardBackImage;
        }

        if (flipList.Count == 0)
        {
            CancelInvoke("_FlipCards");
            isDrawing = true;
            InvokeRepeating("DrawNext", 0.2f, cDrawDelay);
        }
    }

    /// <summary>
    /// Like _FlipCards, but it also clears each card's HELD label. When done it sets firstDraw
    /// again, so NewHand takes its opening-deal path with a fresh shuffle.
    /// </summary>
    void _FlipCardsForNewHand()
    {
        if (flipList.Count >= 1)
        {
            cDrawingIndex = flipList[0];
            flipList.RemoveAt(0);
            GameObject cardimage = CardPanels[cDrawingIndex].transform.Find("CardImage").gameObject;
            cardimage.GetComponentInChildren<Text>().text = string.Empty;
            cardimage.GetComponent<Image>().sprite = CardBackImage;
        }

        if (flipList.Count == 0)
        {
            CancelInvoke("_FlipCardsForNewHand");
            isDrawing = true;
            endRound = false;
            firstDraw = true;
            NewHand();
        }
    }
    #endregion

    #region Engine Support
    /// <summary>
    /// Handles a card click. A slot still due for replacement becomes held and leaves dealList; a
    /// held slot returns to it. Sorting keeps replacements dealt left to right, e.g. holding slots
    /// 1 and 3 leaves dealList as 0, 2, 4.
    /// </summary>
    public void toggleHold(int whichcard)
    {

        GameObject cardimage = CardPanels[whichcard].transform.Find("CardImage").gameObject;

        myAudio.PlayOneShot(aCardPress, myVolume);

        int idx = dealList.IndexOf(whichcard);
        if (idx != -1)
        {
            cardimage.GetComponentInChildren<Text>().text = "HELD";
            dealList.RemoveAt(idx);
        }
        else
        {
            cardimage.GetComponentInChildren<Text>().text = string.Empty;
            dealList.Add(whichcard);
        }

        dealList.Sort();
    }
    #endregion

    #region UNITY FUNCTIONS
    /// <summary>
    /// Builds the lists and the ordered 52-card stack before Start runs. The stack is shuffled only
    /// when a hand is dealt.
    /// </summary>
    void Awake()
    {
        DisplayCon.ClearHighAllHighlights();
        DisplayRows = DisplayCon.ValidRows();

        deckList = new List<int>();
        dealList = new List<int>();
        flipList = new List<int>();
        suitValues = new List<string> { "H", "S", "C", "D", "-" };
        myHand = new int[5];
        cardStack = new int[52];
        heldCards = new int[5];

        for (int i = 0; i < 52; i++)//No Jokers
        {
            cardStack[i] = i + 1;
        }
        txGameOver.GetComponent<Text>().text = "PLACE YOUR BET";
        txGameOver.GetComponent<Text>().fontSize = 123;
        GameOverAnim = txGameOver.GetComponent<Animator>();
        ToastAnimator = HandNotification.GetComponent<Animator>();
        Credits.text = MyCredits.ToString("n0");
        Wager.text = betAmount.ToString();

    }

    /// <summary>
    /// Shows or hides the banner text, and every call disables the cards. With no credits left,
    /// showing the banner swaps its text for the out-of-tokens message and animates the menu
    /// button.
    /// </summary>
    void DoGameOverAnim(bool onoff)
    {
        CardsEnabled(false);

        if (MyCredits <= 0 && onoff)
        {
            btMenu.GetComponent<Animator>().SetBool("Animate", true);
            txGameOver.GetComponent<Text>().fontSize = 80;
            txGameOver.GetComponent<Text>().text = "YOU'RE OUT OF TOKENS!\nREFILL TOKENS FROM MAIN MENU";
        }
        txGameOver.SetActive(onoff);
        GameOverAnim.SetBool("GameOver", onoff);

    }

    /// <summary>
    /// Passing true enables the controls: the raise button only while credits remain, and every
    /// button in btDisableMe follows state.
    /// </summary>
    private void DisableButtons(bool state)
    {
        if (state)
        {
            if (MyCredits > 0)
            {
                btRaiseBet.interactable = true;
            }
        }
        else
        {
            btRaiseBet.interactable = false;
        }
        for (int i = 0; i < btDisableMe.Length; i++)
        {
            btDisableMe[i].interactable = state;
        }
    }

    void SetExtraButtons(bool state)
    {
        btSpeed.interactable = state;
        btMenu.interactable = state;
    }

    /// <summary>
    /// Leaves only the menu button usable, so play stops until credits come back.
    /// </summary>
    void SetAllButtonsOff()
    {
        btSpeed.interactable = false;
        btMenu.interactable = true;
        btMute.interactable = false;
        btMaxDeal.interactable = false;
        PulseMax(false);
        btDeal.interactable = false;
        PulseDeal(false);
        btRaiseBet.interactable = false;
    }

    /// <summary>
    /// Runs the challenge clock on wall time. Because EndTime is saved, time spent with the game
    /// closed also counts. When EndTime passes, a new challenge is loaded, which moves EndTime
    /// forward so this branch stops on the next step.
    /// </summary>
    void FixedUpdate()
    {
        TimeSpan remaining = EndTime - DateTime.Now;
        if (EndTime < DateTime.Now)
        {
            TimeRemain.text = "00:00";
            LoadChallenge(true);
        }
        else
        {
            // Only minutes and seconds are shown. The longest TimeAllowed in the list is 35
            // minutes, so the hours part stays zero.
            TimeRemain.text = remaining.Minutes.ToString("00") + ":" + remaining.Seconds.ToString("00");
        }

        UpdateProgress();
    }

    /// <summary>
    /// Audio and preferences load before credits. Then the bet is reset and the banner shown. The
    /// challenge loads last, so its timer and progress come from saved values unless forceNew is
    /// set.
    /// </summary>
    void Start()
    {
        // lastChallenge remembers the last challenge index, so that the next random pick differs
        // from it.
        lastChallenge = PlayerPrefs.GetInt("CGT", -1);
        myAudio = GetComponent<AudioSource>();//Inittialize AUDIO
        WinTextAnim = WonAmount.GetComponent<Animator>();
        ManagePreferences();//Let's make sure the game has what it needs
        LoadPrefs();

        if (GivenCredits > 0)
        {
            // GivenCredits are added to the saved total once at start and saved at once.
            MyCredits = LoadCredits() + GivenCredits;
            SaveCredits(MyCredits);
        }
        else
        {
            MyCredits = LoadCredits();//Credits Are Loaded
        }
        ResetBet();
        DoGameOverAnim(true);
        UpdateBetButton();
        DisplayCon.HighLightColumn(betAmount - 1);
        firstDraw = true;
        endRound = false;
        AddCoinSpeedVar = AddCoinSpeed;
        if (MyCredits <= 0)
        {
            SetAllButtonsOff();
        }
        LoadChallenge(forceNew);
    }

    /// <summary>
    /// CardImages must hold 52 sprites in card-number order, because the card number minus one
    /// picks the sprite.
    /// </summary>
    void ShowCard(int index)
    {
        myAudio.PlayOneShot(aDeal, myVolume);
        GameObject cardimage = CardPanels[index].transform.Find("CardImage").gameObject;
        cardimage.GetComponent<Image>().sprite = CardImages[myHand[index] - 1];
    }

    void ToastMessage(string msg, bool fade)
    {
        HandNotification.text = msg;
        HandNotification.enabled = true;
        if (fade)
        {
            ToastAnimator.SetBool("Zoom", true);
        }
    }

    /// <summary>
    /// Maps card number 1–52 to face value 1–13, e.g. 27 → 1 (ace) and 26 → 13 (king). Every
    /// multiple of 13 is a king.
    /// </summary>
    int actualValue(int v)
    {
        if (v == 13) { return 13; }
        if (v % 13 == 0) { return 13; } else { return v % 13; }
    }
    #endregion

    #region BUTTON CONTROLS
    /// <summary>
    /// Fisher–Yates shuffle. Each step swaps position i - 1 with a random position from 0 to i - 1,
    /// since Random.Range with ints excludes the upper bound.
    /// </summary>
    public void ShuffleDeck()
    {
        myAudio.PlayOneShot(aShuffle, myVolume);

        for (int i = cardStack.Length; i > 1; i--)
        {
            int j = UnityEngine.Random.Range(0, i);
            int tmp = cardStack[j];
            cardStack[j] = cardStack[i - 1];
            cardStack[i - 1] = tmp;
        }
    }

    /// <summary>
    /// Called at the end of each round. The credits for the bet were already taken one at a time in
    /// RaiseBet.
    /// </summary>
    void ResetBet()
    {
        if (FakeHand)
            FakeHand = false;

        betAmount = 0;
        Wager.text = betAmount.ToString();
        PulseDeal(false);
        btDeal.interactable = false;
    }

    void UpdateBetButton()
    {
        Wager.text = betAmount.ToString();
        DisplayCon.HighLightColumn(betAmount - 1);
        Credits.text = MyCredits.ToString("n0");
    }

    /// <summary>
    /// Moves all pending winnings into MyCredits at once and saves them. RaiseBet and the menu
    /// handlers call it first, so betting or leaving the scene does not drop tokens that are still
    /// counting in.
    /// </summary>
    void InstantCredits()
    {
        if (CoinsToAdd >= 1)
        {
            CoinAudio.Stop();
            AddCoinSpeedVar = 20;
            MyCredits += CoinsToAdd;
            CoinsToAdd = 0;
            Credits.GetComponent<Animator>().SetBool("Bounce2", false);
            SaveCredits(MyCredits);
            AddCoinSpeedVar = AddCoinSpeed;

        }
    }

    /// <summary>
    /// Each call adds one token to the bet and takes one credit, which is saved at once. The fifth
    /// token deals automatically. When the bet is already five or no credits remain, the call
    /// instead stops any AutoBet repetition.
    /// </summary>
    public void RaiseBet()
    {

        InstantCredits();


        WonAmount.text = string.Empty;
        if (betAmount < 5 && MyCredits > 0)
        {
            //ClearCurrentRow
            DisplayCon.ClearCurrentRow();

            DoGameOverAnim(false);
            betAmount += 1;
            myAudio.PlayOneShot(aBetUp, myVolume);
            MyCredits -= 1;
            SaveCredits(MyCredits);
            btDeal.interactable = true;
            PulseDeal(true);
            if (betAmount == 5)
            {
                DoDrawings();
            }
        }
        else
        {
            //Out of credits
            CancelInvoke("AutoBet");
        }
        UpdateBetButton();
        if (betAmount > 0)
        {
            // Speed and menu stay locked while a bet is on, and EvaluateHand unlocks them at round
            // end.
            SetExtraButtons(false);
        }
    }

    int CheckForWins()
    {
        return Score_Hand_BP();
    }

    #region Calculate Score_Hand_BP
    /// <summary>
    /// Tests hands from best to worst and returns at the first match. The order matters because the
    /// patterns overlap: a full house also matches three of a kind and a pair, and four of a kind
    /// matches three. Goal progress counts only when endRound is true, so the opening deal never
    /// counts.
    /// </summary>
    int Score_Hand_BP()
    {
        HandNotification.text = string.Empty;
        ToastText = string.Empty;
        DisplayCon.ClearCurrentRow();
        Hand2Highlight = DisplayRows + 1;
        if (isStraight(alphaMyHand) && isFlush())
        {
            // Ace sorts first as value 1, so a royal flush reads "ATJQK".
            if (alphaMyHand == "ATJQK")//Royal
            {
                if (CHType == 9 && endRound)
                {
                    GoalCount += 1;
                }
                ToastText = "-{ ROYAL FLUSH }-";
                Hand2Highlight = 0;
                // Values are multiplied by the bet in EvaluateHand. A royal flush at five tokens pays
                // 800×5 = 4000, and at four tokens it pays 250×4 = 1000.
                if (betAmount == 5)
                {
                    return 800;
                }
                else
                {
                    return 250;
                }
            }
            else
            {
                if (CHType == 8 && endRound)
                {
                    GoalCount += 1;
                }
                ToastText = "STRAIGHT FLUSH";
                Hand2Highlight = 1;
                return 50;
            }
        }
        else if (isFour(alphaMyHand))
        {
            if (CHType == 3 && endRound)
            {
                GoalCount += 1;
            }
            Hand2Highlight = 2;
            ToastText = "4 OF A KIND";
            return 25;
        }
        else if (isFullHouse(alphaMyHand))
        {
            if (CHType == 7 && endRound)
            {
                GoalCount += 1;
            }
            Hand2Highlight = 3;
            ToastText = "FULL HOUSE";
            return 8;
        }
        else if (isFlush())
        {
            if (CHType == 6 && endRound)
            {
                GoalCount += 1;
            }
            Hand2Highlight = 4;
            ToastText = "FLUSH!";
            return 5;
        }
        else if (isStraight(alphaMyHand))
        {
            if (CHType == 5 && endRound)
            {
                GoalCount += 1;
            }
            Hand2Highlight = 5;
            ToastText = "STRAIGHT";
            return 4;
        }
        else if (isThree(alphaMyHand))
        {
            if (CHType == 1 && endRound)
            {
                GoalCount += 1;
            }
            Hand2Highlight = 6;
            ToastText = "3 OF A KIND";
            return 3;
        }
        else if (isTwoPair(alphaMyHand))
        {
            if (CHType == 4 && endRound)
            {
                GoalCount += 1;
            }
            Hand2Highlight = 7;
            ToastText = "TWO PAIR";
            return 2;
        }
        else if (isPair(alphaMyHand))
        {
            if (CHType == 2 && endRound)
            {
                GoalCount += 1;
            }
            Hand2Highlight = 8;
            ToastText = "JACKS OR BETTER";
            return 1;
        }

        return 0;
    }


    /// <summary>
    /// For each suit block of 13 card numbers, checks that all five cards fall inside it. For
    /// example, 14, 18, 20, 25, 26 all lie in 14–26, so the result is true. The first card outside
    /// a block moves the test on to the next suit.
    /// </summary>
    bool isFlush()
    {
        bool retval = false;

        for (int suite = 0; suite < 4; suite++)
        {
            for (int i = 0; i < 5; i++)
            {
                //Check if card belongs to suite
                if (myHand[i] - (13 * suite) >= 1 && myHand[i] - (13 * suite) < 14)
                {
                    retval = true;
                    continue;
                }
                else
                {
                    retval = false;
                    break;
                }
            }
            if (retval)
            {
                break;
            }
        }

        return retval;
    }

    /// <summary>
    /// Works on the sorted face string, so a straight is one of ten fixed strings. With the ace
    /// sorted as 1, both "A2345" and "ATJQK" appear exactly as written. A repeated face breaks the
    /// sequence.
    /// </summary>
    bool isStraight(string hand)
    {
        //Match one:each showdown
        var match = Regex.Match(hand, @"(A2345|23456|34567|45678|56789|6789T|789TJ|89TJQ|9TJQK|ATJQK)");

        if (match.Success)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// The pattern needs one face three times in a row, which only works because the string is
    /// sorted.
    /// </summary>
    bool isThree(string hand)
    {
        //Match one:each showdown
        var match = Regex.Match(hand, @".*(\w)\1\1.*");

        if (match.Success)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Needs the same face four times in a row in the sorted string, e.g. "9KKKK".
    /// </summary>
    bool isFour(string hand)
    {
        //Match one:each showdown
        var match = Regex.Match(hand, @".*(\w)\1{3}");

        if (match.Success)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Needs two separate adjacent pairs, e.g. "3399K". Three of a kind alone, such as "333JK",
    /// does not match.
    /// </summary>
    bool isTwoPair(string hand)
    {
        //Match one:each showdown
        var match = Regex.Match(hand, @".*(\w)\1.*(\w)\2.*");

        if (match.Success)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Reads target rather than the argument. The sorted values form either three then two, e.g.
    /// 5,5,5,9,9, or two then three, e.g. 2,2,7,7,7.
    /// </summary>
    bool isFullHouse(string hand)
    {
        if (target[0] == target[1] && target[2] == target[1] && target[3] == target[4])
        {
            return true;
        }
        if (target[0] == target[1] && target[2] == target[3] && target[3] == target[4])
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Any pair passes the regex, but only a pair of aces, jacks, queens or kings pays. For
    /// example, "4JJQK" returns true and "44JQK" returns false.
    /// </summary>
    bool isPair(string hand)
    {
        //Match one:each showdown
        var match = Regex.Match(hand, @".*(\w)\1.*");

        if (match.Success)
        {
            if (alphaMyHand.IndexOf("AA") >= 0 ||
                alphaMyHand.IndexOf("JJ") >= 0 ||
                alphaMyHand.IndexOf("QQ") >= 0 ||
                alphaMyHand.IndexOf("KK") >= 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        return false;
    }

    #endregion
    /// <summary>
    /// Card clicks are allowed only between the opening deal and the draw, when holds can change.
    /// </summary>
    private void CardsEnabled(bool yesno)
    {
        for (int i = 0; i < 5; i++)
        {
            GameObject cardimage = CardPanels[i].transform.Find("CardImage").gameObject;
            cardimage.GetComponent<Button>().interactable = yesno;
        }
    }

    /// <summary>
    /// After the delay, shows the banner once a hand has been dealt (firstDraw false) and hides it
    /// otherwise.
    /// </summary>
    IEnumerator GameOverBanner(float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        DoGameOverAnim(!firstDraw);
    }

    /// <summary>
    /// The delay lets the new-challenge sound follow other round-end sounds.
    /// </summary>
    IEnumerator DelayChallenge(float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        myAudio.PlayOneShot(aNewChallenge, myVolume);
    }

    /// <summary>
    /// Counts pending winnings into credits, one token each time AddCoinSpeedVar runs down. At
    /// GameSpeed 0 that is every 0.12 s, so a 24-token win takes about 2.9 s. The last token stops
    /// the coin sound and saves.
    /// </summary>
    void Update()
    {
        AddCoinSpeedVar -= Time.deltaTime;
        if (AddCoinSpeedVar <= 0)
        {

            if (CoinsToAdd > 0)
            {
                MyCredits++;
                CoinsToAdd -= 1;


                if (CoinsToAdd == 0)
                {
                    CoinAudio.Stop();
                    Credits.GetComponent<Animator>().SetBool("Bounce2", false);
                    SaveCredits(MyCredits);
                }
            }
            AddCoinSpeedVar = AddCoinSpeed;

        }
        Credits.text = MyCredits.ToString("n0");
    }

    #region SETTINGS
    /// <summary>
    /// A missing "TGC" key shows an error toast and zeroes credits. Start reads credits right
    /// after, with 0 as the default.
    /// </summary>
    public void ManagePreferences()
    {
        //If we don't have this setting, somethings wrong
        if (!PlayerPrefs.HasKey("TGC"))
        {
            ToastMessage("Error Reading Settings", false);
            MyCredits = 0;
        }
    }

    /// <summary>
    /// A negative saved value is read as 0.
    /// </summary>
    private int LoadCredits()
    {
        int loadedCredits = PlayerPrefs.GetInt("TGC", 0);
        if (loadedCredits < 0)
        {
            loadedCredits = 0;
        }
        return loadedCredits;
    }

    /// <summary>
    /// "AUD" holds 0 for muted and 1 for sound on, so a missing key starts muted. "GES" indexes
    /// SpeedIcons, so a saved speed must be below its length.
    /// </summary>
    void LoadPrefs()
    {
        GameSpeed = PlayerPrefs.GetInt("GES", 0);
        Muted = PlayerPrefs.GetInt("AUD", 0) == 0;
        SpeakerIcon.sprite = Muted ? SpeakerIcons[0] : SpeakerIcons[1];
        SpeedIcon.sprite = SpeedIcons[GameSpeed];
        myAudio.mute = Muted;
        CoinAudio.mute = Muted;
        setGameSpeed();
    }

    /// <summary>
    /// Reads the value back after writing it. A mismatch shows an error and zeroes MyCredits.
    /// </summary>
    public void SaveCredits(int credits)
    {
        PlayerPrefs.SetInt("TGC", credits);
        if (PlayerPrefs.GetInt("TGC") != credits)
        {
            ToastMessage("Error Reading Settings", false);
            MyCredits = 0;
        }

    }
    #endregion
    void PulseDeal(bool state)
    {
        btDeal.GetComponent<Animator>().SetBool("Pulse", state);
    }
    void PulseMax(bool state)
    {
        btMaxDeal.GetComponent<Animator>().SetBool("Pulse", state);
    }

    /// <summary>
    /// Both deal buttons are locked while cards move, so a second deal cannot start mid-sequence.
    /// </summary>
    void DisableDraws()
    {
        PulseDeal(false);
        btDeal.interactable = false;
        btMaxDeal.interactable = false;
    }

    void EnableDraws()
    {
        PulseDeal(true);
        btDeal.interactable = true;
    }

    public void JustCallDoDrawings()
    {
        myAudio.PlayOneShot(aButton, myVolume);
        DoDrawings();
    }

    public void CheatCredits()
    {
        InstantCredits();
        myAudio.PlayOneShot(aButton, myVolume);
    }

    /// <summary>
    /// Calls RaiseBet every AutoBetDelay seconds until RaiseBet itself cancels the repetition.
    /// </summary>
    public void StartAutoBet()
    {
        myAudio.PlayOneShot(aButton, myVolume);
        InvokeRepeating("AutoBet", 0.1f, AutoBetDelay);
    }

    public void AutoBet()
    {
        RaiseBet();
    }

    public void MainMenu()
    {
        InstantCredits();
        myAudio.PlayOneShot(aButton, myVolume);
        SceneManager.LoadScene("Menu");
    }

    public void OptionsMenu()
    {
        InstantCredits();
        myAudio.PlayOneShot(aButton, myVolume);
    }

    /// <summary>
    /// Steps through the speeds, wrapping back to 0 after the last icon, and saves the choice under
    /// "GES".
    /// </summary>
    public void ChangeSpeed()
    {
        GameSpeed++;
        if (GameSpeed > SpeedIcons.Length - 1)
        {
            GameSpeed = 0;
        }
        SpeedIcon.sprite = SpeedIcons[GameSpeed];
        PlayerPrefs.SetInt("GES", GameSpeed);
        setGameSpeed();
    }

    /// <summary>
    /// Mutes or unmutes both audio sources together, saving 0 for muted to match LoadPrefs.
    /// </summary>
    public void Mute()
    {
        Muted = !Muted;
        SpeakerIcon.sprite = Muted ? SpeakerIcons[0] : SpeakerIcons[1];
        myAudio.mute = Muted;
        CoinAudio.mute = Muted;
        PlayerPrefs.SetInt("AUD", Muted ? 0 : 1);
    }

    /// <summary>
    /// Delays shrink linearly with GameSpeed. Speed 0 gives 0.3 s per card and 0.12 s per token;
    /// speed 2 gives 0.1 s and 0.04 s.
    /// </summary>
    void setGameSpeed()
    {
        cDrawDelay = 0.1f * (3 - GameSpeed);
        AddCoinSpeed = 0.04f * (3 - GameSpeed);
        AutoBetDelay = 0.1f * (3 - GameSpeed);
    }

    #endregion


    #region TIPS
    /// <summary>
    /// Creates a tip from the prefab and gives its PopupTip the message and the seconds before it
    /// closes.
    /// </summary>
    private void ShowTip(string message, float closetime)
    {
        GameObject aTip = Instantiate(TipPrefab);
        PopupTip tip = aTip.GetComponent<PopupTip>();
        tip.DoTip(message, closetime);
    }
    #endregion
    #endregion

    #region CHALLENGE CODE
    void UpdateProgress()
    {
        // Shown as count over goal, e.g. "2/5".
        cProgress.text = GoalCount.ToString() + "/" + Goal2Reach.ToString();
    }

    /// <summary>
    /// Resumes the saved challenge (index "CGT", goal count "CCC", end time "CTS") unless none is
    /// saved, it has expired, or a new one is asked for. A new pick is a random index that differs
    /// from lastChallenge, so the list needs at least two entries. A new pick also resets
    /// GoalCount, plays a sound after 1.6 s and sets EndTime to now plus TimeAllowed minutes.
    /// </summary>
    void LoadChallenge(bool needNew)
    {
        int newval = PlayerPrefs.GetInt("CGT", -1);
        EndTime = GetTime();
        GoalCount = PlayerPrefs.GetInt("CCC", 0);
        if (newval == -1 || EndTime < DateTime.Now || !PlayerPrefs.HasKey("CTS") || needNew)
        {
            do
            {
                newval = UnityEngine.Random.Range(0, MyChallenges.Count);
            }
            while (newval == lastChallenge);
            needNew = true;
            lastChallenge = newval;
            GoalCount = 0;
            StartCoroutine(DelayChallenge(1.6f));
        }

        CurrentChallenge = MyChallenges[newval];
        Goal2Reach = CurrentChallenge.Goals;
        cReward.text = CurrentChallenge.Reward.ToString();
        cMessage.text = CurrentChallenge.ToDo;
        UpdateProgress();
        CHType = CurrentChallenge.HandType;
        if (needNew)
        {
            EndTime = DateTime.Now.AddMinutes(CurrentChallenge.TimeAllowed);
        }
        SaveTime(EndTime);

        PlayerPrefs.SetInt("CGT", newval);
        PlayerPrefs.SetInt("CCC", GoalCount);
    }

    /// <summary>
    /// A missing or unreadable value parses as 0, which gives the earliest DateTime, so
    /// LoadChallenge treats the challenge as expired.
    /// </summary>
    DateTime GetTime()
    {
        long temp;
        long.TryParse(PlayerPrefs.GetString("CTS"), out temp);

        return DateTime.FromBinary(temp);
    }

    void SaveTime(DateTime dt)
    {
        PlayerPrefs.SetString("CTS", dt.ToBinary().ToString());
    }

    /// <summary>
    /// Saves the end time once more on quit, so the next start resumes the same timer.
    /// </summary>
    void OnApplicationQuit()
    {
        PlayerPrefs.SetString("CTS", EndTime.ToBinary().ToString());
    }
    #endregion
}

/*
 * Plays a one-time splash: Awake starts the logo animation, then TriggerManager hides the logo,
 * starts the disclaimer, and loads the Menu scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LogoFader : MonoBehaviour {
	private static LogoFader Instance = null;
	private static bool HasPlayed = false;


	public GameObject Logo;
	public Text Disclaimer;
	private Image LogoImage;
	private Animator LogoAnim;
    private Animator DisAnim;

	// Use this for initialization
	void Awake () {
		// The first instance persists across scene loads; later copies destroy themselves.
		if (Instance == null)
		{
			Instance = this;
			DontDestroyOnLoad(gameObject);
			if (!LogoFader.HasPlayed)
			{
				LogoAnim = Logo.GetComponent<Animator>();
				DisAnim = Disclaimer.GetComponent<Animator>();
                LogoAnim.SetTrigger("Splash");
                LogoFader.HasPlayed = true;
			}
		}
		if (this != Instance) 
		{
			DestroyImmediate(this.gameObject);
		}
	}


	void Start () {
	}

	void Update () {
	}

	/// <summary>
	/// DisAnim is set only in the first Awake; stage values other than 69 and 70 do nothing.
	/// </summary>
	public void TriggerManager(int stage) {
		if (stage == 69) {
			Logo.SetActive (false);
			DisAnim.SetTrigger ("Splash");
		}
		if (stage == 70) {
			this.Disclaimer.enabled = false;
			SceneManager.LoadScene ("Menu");
		}
	}
}

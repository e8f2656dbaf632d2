using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// Unlike Popup, the tip is hidden rather than destroyed, so the same object can be shown again.
/// </summary>
public class PopupTip : MonoBehaviour
{

	Animator Anim;
	void Awake()
	{

		gameObject.transform.SetParent(GameObject.Find("Canvas").transform, false);
		Anim = GetComponent<Animator>();
		// Awake runs once per object, so this trigger is set only on the first activation.
		Anim.SetTrigger("Scroll");
	
	}


	// called first
	public void DoTip(string msg, float timer)
	{
		GetComponent<Text>().text = msg;
		StartCoroutine(DelayError(timer));
	}

	// Use this for initialization
	void Start()
	{

	}

	IEnumerator DelayError(float delayTime)
	{
		//Wait for the specified delay time before continuing.
		yield return new WaitForSeconds(delayTime);

		// Deactivate Until Used Againg
		Debug.Log("DELETING POPUP");
		// Only the object is deactivated, so its text and parent stay as they were.
		gameObject.SetActive(false);

	}
}

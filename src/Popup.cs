using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A timed dialog that destroys its own object when the timer ends.
/// </summary>
public class Popup : MonoBehaviour
{
	public Text Message;
	public Text Header;

	void Awake()
	{

		// Passing false keeps the prefab's local layout instead of its world position.
		gameObject.transform.SetParent(GameObject.Find("Canvas").transform, false);
	}


	// called first
	public void DoDialog(string header, string msg, float timer)
	{

		Header.text = header;
		Message.text = msg;
		// The object is gone after timer seconds, so each instance shows one message.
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

		// Self Destruct
		DestroyImmediate(gameObject);

	}
}

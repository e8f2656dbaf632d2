/*
 * Forwards ValueToSend to TriggerManager on the SplashContainer object and all its children.
 */
using UnityEngine;

public class SendTrigger : MonoBehaviour {

	public int ValueToSend;

	public void BroadcastTrigger() {
		GameObject SplashContainer = GameObject.Find ("SplashContainer");
		SplashContainer.BroadcastMessage ("TriggerManager", ValueToSend);
	}
}

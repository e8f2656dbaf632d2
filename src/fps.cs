/*
 * Shows the smoothed frame time and rate in this object's Text.
 */
using UnityEngine;
using UnityEngine.UI;

public class fps : MonoBehaviour {
	float deltaTime = 0.0f;
	private Text fpsDisplay;
	void Start () {
		fpsDisplay = this.gameObject.GetComponent<Text> ();
	}

    void Update()
    {
        // Moves 10% toward each frame's time: 0.02 then a 0.03 frame gives 0.021.
        deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
    }
 
    void OnGUI()
    {
        float msec = deltaTime * 1000.0f;
        float fps = 1.0f / deltaTime;
        fpsDisplay.text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);
    }
}

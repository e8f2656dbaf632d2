/*
 * BackToMenu loads the scene named Menu by name.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Exitbutton : MonoBehaviour {

	public void BackToMenu () {
		SceneManager.LoadScene ("Menu");
}
}

/*
 * Shows or hides a screen by toggling its Canvas immediately, with no fade.
 */
using UnityEngine;

public class ScreenController : MonoBehaviour {

	public void FadeOut() {
		gameObject.GetComponent<Canvas>().enabled = false;
	}

	public void FadeIn() {
		gameObject.GetComponent<Canvas>().enabled = true;
	}
}

/*
 * Captures a centered square of the screen, as wide as a panel's height, encodes it as PNG and
 * passes it with a title and text to the Android share plugin.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class Sharer : MonoBehaviour {

	public Text txt;

	void Start () {
	
	}
	
	void Update () {
	
	}

	public void Share(RectTransform rt, string title, string text) {
		StartCoroutine(ShareProceed(rt, title, text));
	} 

	public IEnumerator ShareProceed(RectTransform rt, string title, string text) {
		// ReadPixels needs the frame fully rendered, including the panel the caller just
		// activated.
		yield return new WaitForEndOfFrame();

		int height = (int)rt.rect.height;
		Texture2D tex = new Texture2D(height, height, TextureFormat.RGB24, false);
		tex.ReadPixels(new Rect(Screen.width/2 - height/2, Screen.height/2 - height/2, height, height), 0, 0);
		// The panel is hidden right after capture, so it only shows for the captured frame.
		rt.gameObject.SetActive(false);
		tex.Apply();

		byte[] bytes = tex.EncodeToPNG();
		Destroy(tex);

        StuckPixel.SPAndroidShare.ShareByteArray(bytes, title, text, false);
	}
}

using UnityEngine;
using UnityEngine.UI;

public class FontFitter : MonoBehaviour {

	/// <summary>
	/// Sets the largest whole font size, at most the box's height, at which the line fits the
	/// box's width.
	/// </summary>
	public void SetSize() {
		var text = GetComponent<Text>();
		var rect = GetComponent<RectTransform>().rect;
		text.fontSize = (int)rect.height;
		while (text.fontSize > 0 && text.preferredWidth > rect.width) text.fontSize--;
	}
}

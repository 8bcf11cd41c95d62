/*
 * On Awake, replaces the sibling Text's content with the localized string for the key in text.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizeText : MonoBehaviour {

	public string text;

	void Awake () {
	    GetComponent<Text>().text = Localizator.s(text);
	}
}

/*
 * Offsets a sprite's sorting order from its scene value and picks a damage sprite from a 0–1 life
 * fraction.
 */
using UnityEngine;

public class OrderLayer : MonoBehaviour {

	public Sprite[] states;
	public int order;

	void Awake() {
		order = gameObject.GetComponent<SpriteRenderer>().sortingOrder;
	}

	public void SetOrder (int _order) {
		gameObject.GetComponent<SpriteRenderer>().sortingOrder = order + _order * 4 + 501;
	}

	public void SetLife(float life) {
		// With four states, life 0.5 picks index 2. Life 1.0 gives 4, which is out of range, so
		// the sprite stays as it is.
		var c = (int)(life * states.Length);
		if (c >= 0 && c < states.Length)
		{
			GetComponent<SpriteRenderer>().sprite = states[c];
		}
	}
}

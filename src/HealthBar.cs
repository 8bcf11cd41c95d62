using UnityEngine;

/// <summary>
/// A rabbit's health bar, its child 0. The bar's sprite is picked by the OrderLayer on the same
/// object.
/// </summary>
public class HealthBar : MonoBehaviour {

	float timer;

	public void SetValue(float value) {
		GetComponent<OrderLayer>().SetLife(value);
	}

	public void Show(float seconds) {
		timer = seconds;
		GetComponent<SpriteRenderer>().enabled = true;
	}

	public void Hide() {
		timer = 0;
		GetComponent<SpriteRenderer>().enabled = false;
	}

	void Update() {
		if (timer <= 0) return;
		timer -= Time.deltaTime;
		if (timer <= 0) Hide();
	}
}

// Stand-in for the ad service: it fetches no ads. An ad counts as loaded only when loaded is set.
using UnityEngine;

public class AdmobAdvertisments : MonoBehaviour {

	public bool loaded;
	public int shown;

	public bool IsLoaded() {
		return loaded;
	}

	public void Show(float delay) {
		shown++;
		System.Console.WriteLine("Ad shown");
	}
}

/*
 * Drives the end-of-level screen. setResult picks a win or loss layout from the star count, fills
 * the localized texts and refits their fonts, then enables the canvas through the sibling
 * ScreenController and plays the WinIn animation. Share shows the ShareImage panel and hands it to
 * the Sharer on the main camera, which captures it and then hides it. ShowAd and Hide are separate
 * button actions, and Hide only disables the canvas.
 */
using UnityEngine;
using UnityEngine.UI;

public class LooseScreenController : MonoBehaviour {

	public GameObject nextBtn;
	public GameObject repeatBtn;
	public GameObject shareBtn;

	public Text destroyText;
	public Text winText;
	public Text looseText;

	public Text shareTxt;

	public Image winBg;
	public Image starsImg;

	public RectTransform ShareImage;

	public Sprite winBgSprite;
	public Sprite looseBgSprite;

	public Sprite star1sprite;
	public Sprite star2sprite;
	public Sprite star3sprite;

	public void setResult(int stars, int result, float time) {
		// A negative star count means the level was lost. Zero or more counts as a win.
		if (stars >= 0) {
			shareBtn.SetActive(true);
			nextBtn.SetActive(true);
			repeatBtn.SetActive(false);
			starsImg.gameObject.SetActive(true);
			switch (stars) {
			case 1: starsImg.sprite = star1sprite; break;
			case 2: starsImg.sprite = star2sprite; break;
			case 3: starsImg.sprite = star3sprite; break;
			// A win with zero stars, or more than three, keeps the win layout but hides the stars
			// image.
			default: starsImg.gameObject.SetActive(false); break;
			}
			winBg.sprite = winBgSprite;
			destroyText.text = string.Format(Localizator.s("destroyed"), result);
			if (stars == 3) winText.text = Localizator.s("excellent"); else
			winText.text = Localizator.s("win");
			winText.gameObject.SetActive(true);
			destroyText.gameObject.SetActive(true);
			looseText.gameObject.SetActive(false);
			// Fitting runs after the new text is assigned, so the font size matches the final
			// string.
			winText.GetComponent<FontFitter>().SetSize();
			destroyText.GetComponent<FontFitter>().SetSize();
			shareTxt.text = string.Format(Localizator.s("isurvived"), result);
		} else {
			shareBtn.SetActive(false);
			nextBtn.SetActive(false);
			repeatBtn.SetActive(true);
			starsImg.gameObject.SetActive(false);
			winBg.sprite = looseBgSprite;
			// The destroyed count is filled here too, but its object stays hidden in the loss
			// layout.
			destroyText.text = string.Format(Localizator.s("destroyed"), result);
			looseText.text = Localizator.s("loose");
			winText.gameObject.SetActive(false);
			destroyText.gameObject.SetActive(false);
			looseText.gameObject.SetActive(true);
			looseText.GetComponent<FontFitter>().SetSize();
		}
		GetComponent<ScreenController>().FadeIn();
		GetComponent<Animator>().Play("WinIn");
	}

	public void Share() {
		// The main camera must carry GameController, Sharer and AdmobAdvertisments, or these
		// lookups return null.
		Camera.main.GetComponent<GameController>().snd_button.Play();
		ShareImage.gameObject.SetActive(true);
		// The share panel's third child is refitted before the capture, because it only becomes
		// active on the line above.
		ShareImage.transform.GetChild(2).GetComponent<FontFitter>().SetSize();
		Camera.main.GetComponent<Sharer>().Share(ShareImage, Localizator.s("share_title"), Localizator.s("share_text"));
	}

	public void ShowAd() {
		if (Camera.main.GetComponent<AdmobAdvertisments>().IsLoaded()) {
			Camera.main.GetComponent<AdmobAdvertisments>().Show(0f);
		}
	}

	public void Hide() {
		GetComponent<ScreenController>().FadeOut();
	}

}

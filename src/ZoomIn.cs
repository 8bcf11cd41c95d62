using UnityEngine;
using UnityEngine.UI;

public class ZoomIn : MonoBehaviour
{
    private float targetFontSize;
    private float curFontSize;
    // Start is called before the first frame update
    void Start()
    {
        // The final font size matches the label height in whole units, and the text starts hidden
        // at size 0.
        targetFontSize = (int)GetComponent<RectTransform>().rect.height;
        GetComponent<Text>().fontSize = 0;
    }

    // Update is called once per frame
    void Update()
    {
        if (curFontSize < targetFontSize)
        {
            // Each frame closes one tenth of the remaining gap, so the growth slows as it nears
            // the target.
            curFontSize += (targetFontSize - curFontSize) / 10;
            GetComponent<Text>().fontSize = (int)Mathf.Round(curFontSize);
        }
    }
    public void Go()
    {
        curFontSize = 0;
    }
}

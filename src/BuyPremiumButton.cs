/*
 * Checks every half second whether premium has been bought. If so, it hides the purchase and
 * restore buttons and moves the skins container up to y 0 to close the gap. If not, it shows both
 * buttons again and puts the container back at the y recorded in Start.
 */
using UnityEngine;

public class BuyPremiumButton : MonoBehaviour {
    public RectTransform paidSkinsContainer;
    public GameObject paidSkinsButton;
    public GameObject paidSkinsRestoreButton;
    private float beginningY;

    private float checkElapsed;
	// Use this for initialization
	void Start () {
        beginningY = paidSkinsContainer.anchoredPosition.y;
    }
	
	// Update is called once per frame
	void Update () {
        checkElapsed -= Time.deltaTime;
        // checkElapsed starts at 0, so the first check runs on the first frame.
        if (checkElapsed < 0)
        {
            checkElapsed = 0.5f;
            if (StoreLogic.instance.IsPremiumBought())
            {
                // Changes the layout only when the buttons don't already match the premium state,
                // so the container is not repositioned on every check.
                if (paidSkinsButton.activeSelf || paidSkinsRestoreButton.activeSelf)
                {
                    paidSkinsContainer.anchoredPosition = new Vector2(paidSkinsContainer.anchoredPosition.x, 0);
                    paidSkinsButton.SetActive(false);
                    paidSkinsRestoreButton.SetActive(false);
                }
            }
            else
            {
                if (!paidSkinsButton.activeSelf || !paidSkinsRestoreButton.activeSelf)
                {
                    paidSkinsContainer.anchoredPosition = new Vector2(paidSkinsContainer.anchoredPosition.x, beginningY);
                    paidSkinsButton.SetActive(true);
                    paidSkinsRestoreButton.SetActive(true);
                }
            }
        }
	}
}

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Dims the screen behind a menu while this component is enabled; the overlay lives and dies with
/// it.
/// </summary>
public class MenuDarkening : MonoBehaviour {

    public float darkeningAlpha;
    public Image darkeningImage;

    // Use this for initialization
    void Start () {
	
	}

    void OnEnable()
    {
        darkeningImage.gameObject.SetActive(true);
    }

    void OnDisable()
    {
        darkeningImage.gameObject.SetActive(false);

    }

	
	// Update is called once per frame
	void Update () {

        // Reapplied every frame so darkeningAlpha can be animated; colour is always black.
        darkeningImage.color = new Color(0, 0, 0, darkeningAlpha);
	}
}

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Deactivates its menu once a close is requested and permitted.
/// </summary>
public class MenuHider : MonoBehaviour
{
    public bool hide;
    public bool hideAllowed;
    private RectTransform rectTransform;


    // Use this for initialization
    void Start ()
    {
        rectTransform = GetComponent<RectTransform>();
	}

    // Update is called once per frame
    void Update()
    {
        // hideAllowed is set by MenuManager.Animate only for an Out animation, so a menu being
        // opened is never hidden by a stale flag.
        if (hide && hideAllowed)
        {
            // Cleared first so reactivating the menu does not immediately hide it again.
            hide = false;
            gameObject.SetActive(false);
        }

    }
}

/*
 * Fades the overlay towards alpha 0.5 at 2.5 per second while MenuManager's history holds two or
 * more entries. Otherwise it fades back to 0 at 5 per second and deactivates the overlay once it
 * is clear. Starting from 0, it passes DarkeningImage's 0.45 click threshold after 0.18 seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class DarkeningManager : MonoBehaviour {

    public DarkeningImage darkeningObject;

	// Use this for initialization
	void Start () {
		
	}
	
	void Update () {
        if (MenuManager.instance.navigationHistory.Count >= 2)
        {
            if (!darkeningObject.gameObject.activeSelf) darkeningObject.gameObject.SetActive(true);
            float value = Mathf.MoveTowards(darkeningObject.color.a, 0.5f, 2.5f * Time.deltaTime);
            darkeningObject.color = new Color(darkeningObject.color.r, darkeningObject.color.g, darkeningObject.color.b, value);
        }
        else
        {
            float value = Mathf.MoveTowards(darkeningObject.color.a, 0f, 5f * Time.deltaTime);
            darkeningObject.color = new Color(darkeningObject.color.r, darkeningObject.color.g, darkeningObject.color.b, value);
            if(value <= 0f)
            {
                if (darkeningObject.gameObject.activeSelf) darkeningObject.gameObject.SetActive(false);
            }
        }


    }
}

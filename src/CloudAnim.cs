/*
 * Fades in four hint UI objects in turn unless the HideHint preference is 1, in which case the
 * object disables itself at start. HideAnimator sets that preference, so later starts skip the
 * hint.
 */
using UnityEngine;
using System.Collections;

public class CloudAnim : MonoBehaviour
{
	public GameObject cl1, cl2, cl3, cl4;

	void Start()
	{
        if (PlayerPrefs.GetInt("HideHint") == 1)
	    {
            this.gameObject.SetActive(false);
        }
        else
        {
                    this.gameObject.SetActive(true);
                    StartCoroutine(Animate());
        }
    }

	void Update()
	{
	}

	public void HideAnimator()
	{
		PlayerPrefs.SetInt("HideHint", 1);
	}

	public void Anim(float aTime, GameObject target)
	{
		target.SetActive(true);
		UnityEngine.UI.Graphic[] graphics = target.GetComponentsInChildren<UnityEngine.UI.Graphic>();
		foreach (var graphic in graphics)
		{
			// Alpha is zeroed first so the cross-fade always rises from fully transparent to 1
			// over aTime seconds.
			graphic.canvasRenderer.SetAlpha(0f);
			graphic.CrossFadeAlpha(1f, aTime, false);
		}
	}

	IEnumerator Animate()
	{
        if (PlayerPrefs.GetInt("HideHint") != 1)
        {
            // cl1 appears at 2s and cl2 at 2.1s. cl3 and cl4 start at 2.2s, and cl4 finishes in
            // half the time.
            yield return new WaitForSeconds(2);
            Anim(1, cl1);

            yield return new WaitForSeconds(0.1f);
            Anim(1, cl2);

            yield return new WaitForSeconds(0.1f);
            Anim(1, cl3);
            Anim(0.5f, cl4);
        }
	}
}

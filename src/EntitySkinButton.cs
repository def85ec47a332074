/*
 * Each frame, keeps a preview Entity active at the world point under this UI element and gives it
 * the currently selected skin. It hides the preview when this object is disabled.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class EntitySkinButton : MonoBehaviour {

    public Entity previewEntity;

	// Use this for initialization
	void Start () {
        
    }
	
	// Update is called once per frame
	void Update () {
        previewEntity.gameObject.SetActive(true);

        var position = (Camera.main).ScreenToWorldPoint(transform.position);

        previewEntity.transform.position = position;
        previewEntity.skinId = Skin.instance.currentSkinId;
    }

    void OnDisable()
    {
        // A destroyed Unity object tests false here, so hiding is skipped during teardown.
        if (previewEntity)
        {
            previewEntity.gameObject.SetActive(false);
        }
    }
}

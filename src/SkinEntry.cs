using UnityEngine;

public class SkinEntry : MonoBehaviour
{
    #region VARIABLES
    public Entity entityPrefab;

    public SkinData skinData;
    public float entitySize;
    public bool isPremium;
    public bool isAssigned;
    public Vector2 randomness;

    Entity entity = null;

    #endregion
    // Start is called before the first frame update
    void Start()
    {
        //Instantiate the entity to view
        entity = Instantiate(entityPrefab);

        //Randomise the card a bit
        var rectTransform = GetComponent<RectTransform>();
        // The offset is picked once in Start and ranges up to randomness on each axis, in either
        // direction.
        rectTransform.anchoredPosition += new Vector2(Random.Range(-randomness.x, randomness.x), Random.Range(-randomness.y, randomness.y));
    }

    // Update is called once per frame
    void Update()
    {
        // OnDisable hides the entity, so it is shown again once the card is active.
        if (!entity.gameObject.activeSelf)
            entity.gameObject.SetActive(true);
        //Setup the general component of the entity
        entity.type = EntityType.Player;
        entity.entityRenderer.ignoreWorld = true;
        entity.showOnTop = true;
        entity.color = new Color32(241, 152, 36, 255);

        //Locate the entity based on the position
        var pos = Camera.main.ScreenToWorldPoint(transform.position);
        entity.transform.position = pos;

        //If there is no skin Data, assume its the default skin
        if (skinData == null)
            entity.skinId = 0; //Return to the default skin
        else
            entity.skinId = skinData.id;

        //Resize the entity
        var width = Camera.main.orthographicSize * 2 * Camera.main.aspect;
        // Premium skins get a tenth of the visible world width, others a fourteenth. For example,
        // orthographicSize 5 and aspect 1.6 give width 16, so sizes are 1.6 or about 1.14.
        entity.newSize = (isPremium ? width / 10 : width / 14);
    }

    void OnDisable()
    {
        if (entity)
            entity.gameObject.SetActive(false);
    }

    public void SkinSelected()
    {
        var success = StoreLogic.instance.Select(skinData);

        if (success)
            MenuManager.instance.GoBack();
    }
}

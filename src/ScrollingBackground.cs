/*
 * On Awake, replaces the sprite with a grid of child copies and hides the original renderer. gridX
 * and gridY split its width and height into that many smaller tiles.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class ScrollingBackground : MonoBehaviour
{
    public float gridX;
    public float gridY;

    SpriteRenderer sprite;

    void Awake()
    {
        sprite = GetComponent<SpriteRenderer>();
        // This is the unscaled sprite size, and a grid value of 0 leaves that axis at one
        // full-size tile.
        Vector2 size = new Vector2(sprite.bounds.size.x / transform.localScale.x, sprite.bounds.size.y / transform.localScale.y);
        Vector3 spriteScale = new Vector3(1, 1, 1);

        if (gridX != 0)
        {
            float spriteSize = sprite.bounds.size.x / gridX;
            // E.g. width 10 at scale 1 with gridX 2 gives a tile size of 5 and a scale of 0.5, and
            // the loop below then places tiles at offsets 0 and 5.
            spriteScale.x = spriteSize / size.x;
            size.x = spriteSize;
        }

        if (gridY != 0)
        {
            float spriteSize = sprite.bounds.size.y / gridY;
            spriteScale.y = spriteSize / size.y;
            size.y = spriteSize;
        }

        GameObject template = new GameObject();
        SpriteRenderer spriteRender = template.AddComponent<SpriteRenderer>();
        template.transform.position = transform.position;

        spriteRender.sprite = sprite.sprite;

        int height = (int)Mathf.Round(sprite.bounds.size.y);
        for (int y = 0; y * size.y < height; y++)
        {
            for (int x = 0, width = (int)Mathf.Round(sprite.bounds.size.x); x * size.x < width; x++)
            {
                GameObject go = Instantiate(template);
                // Tiles extend left and down from the object's position.
                go.transform.position = transform.position - new Vector3(size.x * x, size.y * y);
                go.transform.localScale = spriteScale;
                go.transform.parent = transform;

            }
        }
        Destroy(template);
        sprite.enabled = false;
    }

}

using UnityEngine;

public class EntityOutlineRenderer : MonoBehaviour
{
    public Entity entity;
    public SpriteRenderer spriteRenderer;

    /// <summary>
    /// Diameter of the ring in world units, a little wider than the body it surrounds.
    /// </summary>
    public float drawnSize;

    private const float ringScale = 1.08f;
    private const float shade = 0.8f;

    void LateUpdate()
    {
        Color c = entity.color;
        SkinData skin = EntityRenderer.FindSkin(entity.skinId);
        if (skin != null && skin.whiteBorder)
        {
            spriteRenderer.color = new Color(1f, 1f, 1f, c.a);
        }
        else
        {
            spriteRenderer.color = new Color(c.r * shade, c.g * shade, c.b * shade, c.a);
        }

        drawnSize = entity.size * 2f * ringScale;
    }

    public void RestartEntity()
    {
        drawnSize = 0f;
    }
}

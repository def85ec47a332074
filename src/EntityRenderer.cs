using UnityEngine;

public class EntityRenderer : MonoBehaviour
{
    public Entity entity;
    public SpriteRenderer spriteRenderer;
    public bool ignoreWorld;

    /// <summary>
    /// Diameter of the drawn body in world units. Entity.size is the cell's radius, and the body
    /// sprite is one unit across, so a cell of size 10 is drawn 20 units wide.
    /// </summary>
    public float drawnSize;
    public Texture2D skinTexture;

    private const float simpleMeshPixels = 8f;

    void LateUpdate()
    {
        spriteRenderer.color = entity.color;
        drawnSize = entity.size * 2f;

        SkinData skin = FindSkin(entity.skinId);
        skinTexture = skin != null ? skin.texture : null;
    }

    /// <summary>
    /// Skin 0 is the plain default cell, so it and ids missing from the list have no skin.
    /// </summary>
    public static SkinData FindSkin(int skinId)
    {
        SkinData skin = null;
        if (skinId != 0 && Skin.instance != null)
        {
            Skin.instance.skinDictionary.TryGetValue(skinId, out skin);
        }
        return skin;
    }

    /// <summary>
    /// True while the cell covers fewer than 8 screen pixels across. Previews drawn outside the
    /// world never simplify.
    /// </summary>
    public bool ShouldUseSimpleMesh()
    {
        if (ignoreWorld)
        {
            return false;
        }

        float pixelsPerUnit = Screen.height / (Camera.main.orthographicSize * 2f);
        return entity.size * 2f * pixelsPerUnit < simpleMeshPixels;
    }

    public void RestartEntity()
    {
        drawnSize = 0f;
        skinTexture = null;
    }
}

/*
 * Fills a square of prefab tiles on the XY plane at startup, placed relative to this object's
 * position.
 */
using UnityEngine;

public class GridSpawner : MonoBehaviour
{
    public Transform gridContainer;
    public GameObject gridPrefab;
    public float scale = 1f;
    public int start = -15;
    public int end = 35;

    // Start is called before the first frame update
    void Start()
    {
        SpawnGrid();
    }

    void SpawnGrid()
    {
        // At scale 1 a tile is 512 units wide, so the defaults −15 to 35 give 51×51 tiles, the
        // first at (−7680, −7680).
        float oneGrid = 512f * scale;
        for (int i = start; i <= end; i++)
        {
            for (int j = start; j <= end; j++)
            {
                var grid = Instantiate(gridPrefab, new Vector3(j * oneGrid, i * oneGrid, 0) + transform.position, Quaternion.identity);
                grid.transform.localScale = new Vector3(scale, scale, 1);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
    }
}

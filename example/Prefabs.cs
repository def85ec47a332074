// The prefabs: templates under an inactive root kept across scenes, so they never wake.
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static class Prefabs
    {
        /// <summary>
        /// These fields are filled by Build. The scene builders read them, so Build has to run
        /// first, and until then they are null.
        /// </summary>
        public static Entity Cell;
        public static MultiplayerManagerEnhanced MatchManager;
        public static GameObject ServerRow;
        public static GameObject AutoRow;
        public static GameObject GridTile;

        public static void Build()
        {
            var root = new GameObject("Prefabs");
            root.SetActive(false);
            // DontDestroyOnLoad is applied to the root, which has no parent, so the whole template
            // tree survives scene loads.
            Object.DontDestroyOnLoad(root);

            var cell = Child("Cell", root.transform);
            var body = cell.AddComponent<SpriteRenderer>();
            body.sprite = Make.Sprite(100, 100);
            // Entity and EntityRenderer point at each other, and the renderer gets the body
            // sprite; the outline renderer below is wired the same way.
            Cell = cell.AddComponent<Entity>();
            Cell.entityRenderer = cell.AddComponent<EntityRenderer>();
            Cell.entityRenderer.entity = Cell;
            Cell.entityRenderer.spriteRenderer = body;
            var name = Child("Name", cell.transform);
            // The name and direction pointer children start inactive, and clones copy that state.
            name.SetActive(false);
            Cell.nameTextMesh = name.AddComponent<tk2dTextMesh>();
            var outline = Child("Outline", cell.transform);
            var ring = outline.AddComponent<SpriteRenderer>();
            ring.sprite = Make.Sprite(100, 100);
            Cell.entityOutlineRenderer = outline.AddComponent<EntityOutlineRenderer>();
            Cell.entityOutlineRenderer.entity = Cell;
            Cell.entityOutlineRenderer.spriteRenderer = ring;
            Cell.directionPointer = Child("DirectionPointer", cell.transform);
            Cell.directionPointer.SetActive(false);
            Cell.directionPointer.AddComponent<SpriteRenderer>().sprite = Make.Sprite(10, 10);

            MatchManager = Child("MatchManager", root.transform).AddComponent<MultiplayerManagerEnhanced>();
            // playerPrefab is the Cell template built above, so Cell must be set before this line.
            MatchManager.playerPrefab = Cell;

            // Both rows are 640 by 110 images. ServerRow's four labels sit in the corners, ±160
            // across and ±25 up.
            ServerRow = Make.Image("ServerRow", root.transform, 0, 0, 640, 110).gameObject;
            var entry = ServerRow.AddComponent<ServerMenuEntry>();
            ServerRow.AddComponent<Button>().onClick.AddListener(entry.Select);
            entry.name = Make.Text("ServerName", ServerRow.transform, -160, 25, "").gameObject;
            entry.ping = Make.Text("ServerPing", ServerRow.transform, 160, 25, "").gameObject;
            entry.players = Make.Text("ServerPlayers", ServerRow.transform, 160, -25, "").gameObject;
            entry.gameMode = Make.Text("ServerMode", ServerRow.transform, -160, -25, "").gameObject;

            AutoRow = Make.Image("AutoRow", root.transform, 0, 0, 640, 110).gameObject;
            // ServerMenuEntryAuto is added while the argument is built, so Select is bound to it
            // before AddListener runs.
            AutoRow.AddComponent<Button>().onClick.AddListener(AutoRow.AddComponent<ServerMenuEntryAuto>().Select);
            Make.Text("AutoText", AutoRow.transform, 0, 0, "Auto select");

            GridTile = Child("GridTile", root.transform);
            // At one pixel per unit, the 512-pixel tile is 512 world units wide.
            GridTile.AddComponent<SpriteRenderer>().sprite = Make.Sprite(512, 512, 1);
        }

        static GameObject Child(string name, Transform parent)
        {
            var go = new GameObject(name);
            // As in Make.Ui, parenting with worldPositionStays false leaves the new object at its
            // parent's origin.
            go.transform.SetParent(parent, false);
            return go;
        }
    }
}

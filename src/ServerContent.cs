/*
 * Builds the server list UI from GameMasterServer.instance.serverList. Each frame it sizes its
 * RectTransform to the row count. Once the master server has loaded, it looks for any server with
 * details and ping that has no row yet. If it finds one, it destroys all rows, adds the auto-play
 * row first, then adds one row per ready server in sorted order. entries holds every row in
 * display order, while entriesDict maps only server rows.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using System;
using Object = System.Object;

public class ServerContent : MonoBehaviour
{
    public float elementsize;
    public float offset;

    public GameObject MenuEntry;
    public GameObject AutoEntry;
    public GameObject NotFoundText;
    private List<GameObject> entries = new List<GameObject>();

    private Dictionary<MasterServerEntry, GameObject> entriesDict = new Dictionary<MasterServerEntry, GameObject>(); 

    public static ServerContent instance;

    void Start()
    {
        
    }

    void Awake()
    {
        instance = this;
    }

    void Update()
    {
        var trans = GetComponent<RectTransform>();
        var size = GetComponent<RectTransform>().sizeDelta;
        // Height is rows times elementsize plus offset at the top and bottom; for example, 4 rows
        // of 60 with offset 10 give 260.
        trans.sizeDelta = new Vector2(size.x, entries.Count * elementsize + offset*2);

       
        bool changed = false;

        if (GameMasterServer.instance.loaded)
        {
            for (int i = 0; i < GameMasterServer.instance.serverList.Count; i++)
            {
                var server = GameMasterServer.instance.serverList[i];
                if (server.DetailsReceived && server.PingMeasured)
                    if (!entriesDict.ContainsKey(server))
                        changed = true;
            }
            if (changed)
            {
                DestroyAll();
                AddEntryAuto();
                var sortedServers = GameMasterServer.instance.serverList.Where(el=>el.DetailsReceived&&el.PingMeasured).ToList();
                // Lower ping comes first. At equal ping, servers that are not full come before
                // full ones, since false sorts below true.
                sortedServers.Sort((a, b) => a.Ping < b.Ping ? -1 : a.Ping > b.Ping ? 1 : (a.Players == a.Slots).CompareTo(b.Players == b.Slots));
                for (int i = 0; i < sortedServers.Count; i++)
                {
                    var serv = sortedServers[i];
                    AddEntry(serv);
                }

                if (entries.Count == 0)
                {
                    NotFoundText.SetActive(true);
                }
                else
                {
                    NotFoundText.SetActive(false);
                }
            }
        }
        
    }

    public void DestroyAll()
    {
        foreach (var entry in entries)
        {
            Destroy(entry);
        }
        
        entries.Clear();
        entriesDict.Clear();
    }

    public GameObject AddEntry(MasterServerEntry entry)
    {
        GameObject obj = Instantiate(MenuEntry, new Vector2(0, 0), Quaternion.identity);
        obj.transform.SetParent(transform);
        // Rows stack downward: row n (0-based) is centred at -(n × elementsize + elementsize/2 +
        // offset). For example, elementsize 60, offset 10 and n = 2 give -160.
        obj.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -(entries.Count * elementsize) - elementsize/2 - offset);
        obj.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
        obj.GetComponent<ServerMenuEntry>().serverInfo = entry;
        entries.Add(obj);
        // Dictionary.Add throws on a duplicate key; DestroyAll empties it before each rebuild.
        entriesDict.Add(entry, obj);
        return obj;
    }

    public GameObject AddEntryAuto()
    {
        GameObject obj = Instantiate(AutoEntry, new Vector2(0, 0), Quaternion.identity);
        obj.transform.SetParent(transform);
        // Added right after DestroyAll, the auto row takes slot 0 at the top.
        obj.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -(entries.Count * elementsize) - elementsize / 2 - offset);
        obj.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
        // The auto row goes into entries but not entriesDict, so it counts for height and
        // positions but not for the change check.
        entries.Add(obj);
        return obj;
    }
}

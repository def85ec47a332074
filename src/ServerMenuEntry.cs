/*
 * One server list row: it shows the name, ping, players/slots and mode of serverInfo, rewriting
 * the texts every frame. Select hands the entry to MenuLogic.
 */
using UnityEngine;
using UnityEngine.UI;

public class ServerMenuEntry : MonoBehaviour
{
    public MasterServerEntry serverInfo;
    private string regionName;
    public GameObject name;
    public GameObject ping;
    public GameObject players;
    public GameObject gameMode;

    void Start()
    {
        UpdateValues();
    }

    void UpdateValues()
    {
        name.GetComponent<Text>().text = serverInfo.Name;
        ping.GetComponent<Text>().text = "Ping: " + serverInfo.Ping;
        // For example, 7 players with 10 slots shows "7/10".
        players.GetComponent<Text>().text = string.Format("{0}/{1}", serverInfo.Players, serverInfo.Slots);
        gameMode.GetComponent<Text>().text = serverInfo.Mode.ToString();
    }

    // Update is called once per frame
    void Update()
    {
        UpdateValues();
    }

    public void Select()
    {
        // ConnectTo passes through the connecting menu and an ad before it connects to
        // serverInfo.IP.
        MenuLogic.instance.ConnectTo(serverInfo);
    }

    public void GoBack()
    {
    }
}

/*
 * Displays the latest ping and watches for server heartbeats. Each Heartbeat call resets a timer
 * that Update advances every frame, and silence shows a connecting menu after 4 seconds and a
 * connection-lost menu after 15. When heartbeats resume, the lost menu is closed or dropped from
 * navigation history. SetPing only stores the value, and Update draws it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Linq;

public class PingCounter : MonoBehaviour
{
    public static PingCounter instance;

    Text text;
    float ping = 0;
    public GameObject connectingmenu;

    private float maxTime = 4;
    private float timeElapsed = 0;

    //Connection Lost
    public GameObject connectionLostMenu;
    private float connectionLostTime = 15;
    private bool openedConnectionLostMenu = false;
    private bool thereIsConnection;

    private int unstableConnection = 0;

	void Start ()
    {
        instance = this;
        text = GetComponent<Text>();
        connectingmenu.SetActive(false);
        ReloadSettings();
    }

    public void ReloadSettings()
    {
        // The ping text stays hidden unless the show_ping preference is exactly 1, so call this
        // again after that preference changes.
        text.enabled = PlayerPrefs.GetInt("show_ping", 0) == 1;
    }

    void Update ()
    {
        // Ping is stored in seconds and shown in milliseconds, e.g. 0.1234 becomes PING: 123.
        text.text = "PING: " + Mathf.RoundToInt(ping * 1000.0f);

        if (timeElapsed > connectionLostTime)
        {
            // The flag makes the lost menu open once per outage rather than on every frame past
            // the limit.
            if (!openedConnectionLostMenu)
            {
                openedConnectionLostMenu = true;
                MenuManager.instance.GoToMenu(connectionLostMenu);
            }
            connectingmenu.SetActive(false);
        }
        else
        {
            if (openedConnectionLostMenu)
            {
                //If menu is opened go back else remove from list
                if(MenuManager.instance.navigationHistory.Last() == connectionLostMenu)
                {
                    MenuManager.instance.GoBack();
                }
                else
                {
                    MenuManager.instance.navigationHistory.Remove(connectionLostMenu);
                }
                openedConnectionLostMenu = false;
            }

            //Reconnect
            if (timeElapsed > maxTime)
            {
                connectingmenu.SetActive(true);
            }
            else
            {
                connectingmenu.SetActive(false);
            }
        }
        timeElapsed += Time.deltaTime;
    }

    public void SetPing(float ping)
    {
        this.ping = ping;
    }

    public void Heartbeat()
    {
        timeElapsed = 0;
    }

}

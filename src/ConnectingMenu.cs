/*
 * Drives the connecting screen. It either picks a server automatically through GameMasterServer or
 * joins a given endpoint, creating a MultiplayerManagerEnhanced for each attempt and polling its
 * connectionStatus. connectionAllowed controls every retry loop: PrepareForConnection sets it, and
 * errors or cancelling clear it. Because it starts false, PrepareForConnection has to be called
 * before a join. alreadyConnecting stops a second join from starting while one is running.
 * ErrorDisconnect shows an error only for manual joins; during auto-select it just tears the
 * attempt down so the outer loop can try another server.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ConnectingMenu : MonoBehaviour {
    
    public static ConnectingMenu instance;
    public MultiplayerManagerEnhanced multiplayerManagerPrefab;
    public Text statusText;
    public GameObject LoadCircle;

    public string finidngServerText;
    public string connectingToServerText;
    public string serverFull;
    public string VersionMismatch;
    public string Refused;
    public string Unknown;
    public string InternetError;

    public Sprite ErrorImage;
    public Sprite LoadImaage;

    private MultiplayerManagerEnhanced multiplayerManager = null;
    private bool connectionAllowed = false;
    private bool alreadyConnecting = false;
    private bool autoSelected = false;

    void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start () {
        LoadCircle.GetComponent<Image>().sprite = LoadImaage;
        LoadCircle.GetComponent<Animator>().speed = 1f;
        statusText.text = connectingToServerText;
    }
	
	// Update is called once per frame
	void Update () {
		
	}

    public void PrepareForConnection()
    {
        connectionAllowed = true;
        statusText.text = connectingToServerText;
        LoadCircle.GetComponent<Image>().sprite = LoadImaage;
        LoadCircle.GetComponent<Animator>().speed = 1f;
    }

    /// <summary>
    /// The outer loop repeats until a connection is made or connectionAllowed is cleared. The inner
    /// loop calls AutoSelect with flags that switch on as tries grow: the second flag after 4
    /// tries, the third after 8 and the first after 12. It waits half a second after each miss.
    /// </summary>
    public IEnumerator AutoSelectServer()
    {
        if (alreadyConnecting) yield break;

        statusText.text = connectingToServerText;
        autoSelected = true;
        alreadyConnecting = true;

        yield return new WaitForSeconds(1f);

        while (connectionAllowed)
        {
            MasterServerEntry entry = null;
            int tries = 0;
            while (entry == null && connectionAllowed)
            {
                entry = GameMasterServer.instance.AutoSelect(tries > 12, tries > 4, tries > 8);

                if (entry == null)
                {
                    yield return new WaitForSeconds(0.5f);
                }

                // This check runs before tries is incremented, so it first fires on the 15th miss
                // (tries == 14). autoSelected is cleared first so that ErrorDisconnect shows the
                // internet error.
                if (tries > 13 && entry == null)
                {
                    autoSelected = false;
                    ErrorDisconnect(ServerHelloStatus.InternetProblem);
                    yield break;
                }

                tries++;
            }

            
            if (entry != null && connectionAllowed)
            {
                #region debugBlock

                Debug.Log("AutoSelect: " + entry.IP);

                #endregion

                // Waits for the nested routine to finish. If it comes back without a connection,
                // the outer loop picks a server again.
                yield return StartCoroutine(ConnectToServerRoutine(entry.IP, true));

                if (multiplayerManager.connectionStatus == MultiplayerManagerEnhanced.ConnectionStatus.Connected)
                {
                    yield break;
                }
            }

        }

        alreadyConnecting = false;
    }

    public void ConnectToServer(System.Net.IPEndPoint ip)
    {
        if (alreadyConnecting) return;
        statusText.text = connectingToServerText;
        autoSelected = false;
        alreadyConnecting = true;
        StartCoroutine(ConnectToServerRoutine(ip, false));
    }

    /// <summary>
    /// Each pass creates a fresh manager and checks it five times, one second apart. Connected or
    /// Disconnected ends the routine; after five seconds with neither, the manager is torn down and
    /// the pass repeats. connectionRetries reaches 3 on the third pass, so auto-select gets two
    /// timed-out attempts before control returns to AutoSelectServer. A manual join keeps retrying
    /// until connectionAllowed is cleared.
    /// </summary>
    IEnumerator ConnectToServerRoutine(System.Net.IPEndPoint ip, bool autoSelected)
    {
        int connectionRetries = 0;
        while (connectionAllowed)
        {
            connectionRetries++;
            if (connectionRetries > 2)
            {
                if (autoSelected) yield break;
            }

            multiplayerManager = Instantiate(multiplayerManagerPrefab);
            multiplayerManager.serverIP = ip;

            int tries = 0;
            while (tries < 5)
            {
                tries++;
                yield return new WaitForSeconds(1);

                if (multiplayerManager.connectionStatus == MultiplayerManagerEnhanced.ConnectionStatus.Connected)
                {
                    yield break;
                }

                if (multiplayerManager.connectionStatus == MultiplayerManagerEnhanced.ConnectionStatus.Disconnected)
                {
                    multiplayerManager.Disconnect();
                    DestroyImmediate(multiplayerManager);
                    yield break;
                }
            }


            if (multiplayerManager != null)
            {
                multiplayerManager.Disconnect();
                DestroyImmediate(multiplayerManager.gameObject);
            }
        }

        alreadyConnecting = false;
    }

    /// <summary>
    /// Shows the error sprite, stops the spinner animation and shows the configured message for the
    /// status. Any other status shows the Unknown text.
    /// </summary>
    public void ErrorDisconnect(ServerHelloStatus status)
    {
        Debug.LogFormat("Error Disconnect Reveived: {0}", status);

        if (!autoSelected)
        {
            LoadCircle.GetComponent<Image>().sprite = ErrorImage;
            LoadCircle.GetComponent<Animator>().speed = 0f;

            switch (status)
            {
                case ServerHelloStatus.ServerFull:
                    statusText.text = serverFull; break;
                case ServerHelloStatus.VersionError:
                    statusText.text = VersionMismatch; break;
                case ServerHelloStatus.Refused:
                    statusText.text = Refused; break;
                case ServerHelloStatus.InternetProblem:
                    statusText.text = InternetError; break;
                default:
                    statusText.text = Unknown; break;
            }
            // Stops the retry loops only for manual joins. Auto-select keeps going and picks
            // another server.
            connectionAllowed = false;
        }

        if (multiplayerManager != null)
        {
            multiplayerManager.Disconnect();
            DestroyImmediate(multiplayerManager.gameObject);
        }
    }

    /// <summary>
    /// Resets both flags and starts a fresh master server refresh. A random nocache value is added
    /// to the query on each call.
    /// </summary>
    public void CancelConnecting()
    {
        // Ends the attempt being cancelled: every join routine runs on this menu and stops here,
        // so none goes on into a later attempt.
        StopAllCoroutines();
        connectionAllowed = false;
        alreadyConnecting = false;
        WWW www = new WWW("http://masterserver.example/masterserver.xml?nocache=" + Random.Range(1, 10000000));
        StartCoroutine(GameMasterServer.instance.StartMasterServer(www));

        if (multiplayerManager != null)
        {
            multiplayerManager.Disconnect();
            DestroyImmediate(multiplayerManager.gameObject);
        }
    }
    
}

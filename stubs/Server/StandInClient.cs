// Stand-in for the game's live game server: what it keeps of one connected client.
using System.Diagnostics;
using System.Net;

internal class StandInClient
{
    public int Id;
    public IPEndPoint Endpoint;
    public string Nick = "";
    public int Skin;
    public bool Started;
    public bool Dead;
    public int Score;
    public float CameraSize;
    public StandInEntity Cell;
    public bool HasAim;
    public float AimX;
    public float AimY;
    public int LastUpdate;
    public int[] FlagRuns = new int[2];
    public Stopwatch Silence = Stopwatch.StartNew();

    public int Team
    {
        get
        {
            return Id % 2;
        }
    }
}

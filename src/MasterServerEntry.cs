/*
 * Plain record of one listed game server: endpoint, name, region, ping, slots, players, mode and
 * version, with flags for whether its details and ping have arrived.
 */
using UnityEngine;
using System.Net;

public class MasterServerEntry {
    public IPEndPoint IP;
    public string Name;
    public ServerRegion Region;

    public int Ping;
    public int Slots;
    public int Players;
    public GameMode Mode;
    public int Version;

    public bool DetailsReceived;
    public bool PingMeasured;
}

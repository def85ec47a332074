/// <summary>
/// The first byte of every game message.
/// </summary>
public enum GameMessageType : byte
{
    ClientHello,
    ServerHello,
    ClientProperties,
    ServerProperties,
    RequestClientStart,
    ServerUpdate,
    ClientUpdate,
    LeaderboardsFFA,
    LeaderboardsTeam,
    Ping,
    Pong,
    Disconnected,
    ServerInfoRequest,
    ServerInfo
}

/// <summary>
/// The server's answer to a hello; the last value is only set by the client itself.
/// </summary>
public enum ServerHelloStatus : byte
{
    Success,
    ServerFull,
    VersionError,
    Refused,
    InternetProblem
}

/// <summary>
/// How NetClient.Send frames data: sent once, or sequenced and resent until acknowledged.
/// </summary>
public enum NetClientMessageType
{
    Unreliable,
    Reliable
}

/// <summary>
/// Sent to the server as an int in ClientProperties.
/// </summary>
public enum Platform
{
    Unknown,
    Android,
    iOS,
    WindowsPhone
}

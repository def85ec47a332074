/// <summary>
/// Regions as named in the master server's list.
/// </summary>
public enum ServerRegion
{
    Europe
}

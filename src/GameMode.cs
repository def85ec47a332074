/// <summary>
/// One-byte game mode: FFA is 0, Teams is 1.
/// </summary>
public enum GameMode : byte
{
    FFA,
    Teams
}

/// <summary>
/// The game's version, sent as "ClientVersion" with the analytics events.
/// </summary>
public static class Version
{
    public const string VersionString = "1.0.0";
}

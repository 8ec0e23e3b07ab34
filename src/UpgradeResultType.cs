/// <summary>
/// The server's answer to a request to start an upgrade.
/// </summary>
public enum UpgradeResultType
{
    Error,
    MaxUpgradeReached,
    NotEnoughResources,
    UpgradeStarted
}

namespace DALRARA.SwitchBlade.MarketplaceVersioning
{
    public interface IRuntimeBuildVersion
    {
        string BuildVersionString { get; }
    }
}

namespace DALRARA.SwitchBlade.MarketplaceVersioning
{
    public interface IUserFacingVersion
    {
        int MajorVersion { get; }
        int MinorVersion { get; }
        int MaintenanceReleaseVersion { get; }
    }
}

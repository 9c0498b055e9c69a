/*
 * Supplies the AppsFlyer dev key, the iOS and Android app identifiers, the Android public key and
 * the user ID.
 */
namespace DALRARA.SwitchBlade.AppsFlyerService
{
    public interface IAppsFlyerConfigMapper
    {
        string DevKey { get; }
        string iOSAppId { get; }
        string AndroidPackageName { get; }
        string AndroidPublicKey { get; }
        string UserID { get; }
    }
}

/*
 * Configuration flags for turning ads off and for preloading ads at start-up.
 */
namespace DALRARA.SwitchBlade.Ads
{
    public interface IAdmobConfigurator
    {
        bool DisableAds { get; }
        bool PreloadOnStart { get; }
    }
}

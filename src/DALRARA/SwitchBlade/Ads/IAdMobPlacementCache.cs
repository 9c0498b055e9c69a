/*
 * Caches timing info for an ad, and CachedAd is nullable, so the absence of a cached entry can be
 * represented.
 */
namespace DALRARA.SwitchBlade.Ads
{
    public struct AdMobPlacementCacheInfo
    {
        public float TimeUntilAd;
    }

    public interface IAdMobPlacementCache
    {
        void CacheAd(AdMobPlacementCacheInfo info);
        AdMobPlacementCacheInfo? CachedAd { get; }
    }
}

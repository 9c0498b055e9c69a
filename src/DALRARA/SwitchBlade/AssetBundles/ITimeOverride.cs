/*
 * Exposes an optional DateTime that can override the current time.
 */
using System;

namespace DALRARA.SwitchBlade.AssetBundles
{
    public interface ITimeOverride
    {
        DateTime? DateTimeOverride { get; }
    }
}

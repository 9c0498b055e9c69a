/*
 * Maps placement names to AdMob ad unit IDs and lists every known placement.
 */
using System.Collections.Generic;

namespace DALRARA.SwitchBlade.Ads
{
    public interface IAdmobPlacementMapper
    {
		string AdUnitIdForPlacement (string placement);

        IEnumerable<string> AllPlacements { get; }
    }
}

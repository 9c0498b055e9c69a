/*
 * A normalized extra-tile chance together with the candidate extra tiles.
 */
using System.Collections;
using System.Collections.Generic;

public interface IExtraTileSettings
{
    float ExtraTileChanceNormalized { get; }
    IEnumerable<MMMTileData> ExtraTiles { get; }
}

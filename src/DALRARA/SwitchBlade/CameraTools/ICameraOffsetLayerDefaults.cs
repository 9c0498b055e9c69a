/*
 * Gives the default camera config and target for each offset layer number, plus a list of default
 * offset layer numbers.
 */
using System.Collections.Generic;

namespace DALRARA.SwitchBlade.CameraTools
{
    public interface ICameraOffsetLayerDefaults
    {
        ICameraConfig DefaultConfigForOffsetLayer(int layer);

        ICameraTargetInfoSource DefaultTargetForOffsetLayer(int layer);

        IList<int> DefaultOffsetLayers { get; }
    }
}

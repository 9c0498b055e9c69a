using System;

namespace DALRARA.SwitchBlade.GameSystems.TileMatchingSystem
{
    [Serializable]
    public class TileSettings
    {
        public bool Movable = true;
        public bool Cascadable = true;
        public bool Matchable = true;
        public bool Tappable = true;
    }
}

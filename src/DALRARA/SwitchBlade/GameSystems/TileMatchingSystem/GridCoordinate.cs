using System;

namespace DALRARA.SwitchBlade.GameSystems.TileMatchingSystem
{
    [Serializable]
    public struct GridCoordinate : IEquatable<GridCoordinate>
    {
        public int x;
        public int y;

        public GridCoordinate(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        public bool Equals(GridCoordinate other)
        {
            return x == other.x && y == other.y;
        }

        public override bool Equals(object obj)
        {
            return obj is GridCoordinate && Equals((GridCoordinate)obj);
        }

        public override int GetHashCode()
        {
            return x * 397 ^ y;
        }

        public static bool operator ==(GridCoordinate a, GridCoordinate b)
        {
            return a.Equals(b);
        }

        public static bool operator !=(GridCoordinate a, GridCoordinate b)
        {
            return !a.Equals(b);
        }

        public override string ToString()
        {
            return "(" + x + ", " + y + ")";
        }
    }
}

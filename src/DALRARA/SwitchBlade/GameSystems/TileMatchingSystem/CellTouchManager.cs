using System.Collections.Generic;

namespace DALRARA.SwitchBlade.GameSystems.TileMatchingSystem
{
    public class CellTouchManager
    {
        public Dictionary<int, CellTouchInfo> TouchInfoForID { get; } = new Dictionary<int, CellTouchInfo>();

        public bool TouchExist()
        {
            return TouchInfoForID.Count > 0;
        }

        public bool HasTouchInfo(int touchID)
        {
            return TouchInfoForID.ContainsKey(touchID);
        }

        public CellTouchInfo GetTouchInfo(int touchID)
        {
            CellTouchInfo touchInfo;
            TouchInfoForID.TryGetValue(touchID, out touchInfo);
            return touchInfo;
        }

        public void ReplaceTouchInfo(int touchID, CellTouchInfo touchInfo)
        {
            var previous = GetTouchInfo(touchID);
            if (previous != null)
            {
                previous.RemoveSelectedLens();
            }
            TouchInfoForID[touchID] = touchInfo;
        }

        public void DeregisterTouchInfo(int touchID)
        {
            var touchInfo = GetTouchInfo(touchID);
            if (touchInfo != null)
            {
                touchInfo.RemoveSelectedLens();
                TouchInfoForID.Remove(touchID);
            }
        }
    }
}

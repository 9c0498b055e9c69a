using UnityEngine;

namespace Battlehub.RTEditor
{
    /// <summary>
    /// Notifies about runtime selection change
    /// </summary>
    public delegate void RuntimeSelectionChanged(Object[] unselectedObjects);
}

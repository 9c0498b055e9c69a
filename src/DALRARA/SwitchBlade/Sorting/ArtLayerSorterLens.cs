using DALRARA.SwitchBlade.Util.Lenses;
using UnityEngine;

namespace DALRARA.SwitchBlade.Sorting
{
    public class ArtLayerSorterLens : Lens
    {
        internal Renderer Renderer;

        public int SortingOrder { get; private set; }

        internal void Apply(int sortingLayerId, int sortingOrder)
        {
            SortingOrder = sortingOrder;
            if (Renderer != null)
            {
                Renderer.sortingLayerID = sortingLayerId;
                Renderer.sortingOrder = sortingOrder;
            }
        }
    }
}

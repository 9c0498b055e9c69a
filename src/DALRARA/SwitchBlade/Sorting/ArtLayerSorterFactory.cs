using System.Collections.Generic;
using UnityEngine;

namespace DALRARA.SwitchBlade.Sorting
{
    public class ArtLayerSorterFactory
    {
        private readonly Dictionary<int, ArtLayerSorter> sorters = new Dictionary<int, ArtLayerSorter>();

        public ArtLayerSorter Create(int sortingLayerId)
        {
            ArtLayerSorter sorter;
            if (!sorters.TryGetValue(sortingLayerId, out sorter) || sorter == null)
            {
                sorter = new GameObject("ArtLayerSorter " + sortingLayerId).AddComponent<ArtLayerSorter>();
                sorter.SortingLayerId = sortingLayerId;
                sorters[sortingLayerId] = sorter;
            }
            return sorter;
        }
    }
}

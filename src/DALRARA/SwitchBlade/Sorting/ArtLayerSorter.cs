using System.Collections.Generic;
using UnityEngine;

namespace DALRARA.SwitchBlade.Sorting
{
    public class ArtLayerSorter : MonoBehaviour
    {
        internal Dictionary<Transform, ArtLayerSorterRootLens> rootTransforms = new Dictionary<Transform, ArtLayerSorterRootLens>();

        private readonly Dictionary<Renderer, ArtLayerSorterLens> rendererLenses = new Dictionary<Renderer, ArtLayerSorterLens>();
        private readonly List<ArtLayerSorterRootLens> order = new List<ArtLayerSorterRootLens>();
        private readonly List<ArtLayerSorterRootLens> previousOrder = new List<ArtLayerSorterRootLens>();
        private readonly List<Renderer> renderers = new List<Renderer>();
        private readonly SortContext context = new SortContext();
        private bool rootsChanged;

        public int SortingLayerId { get; internal set; }

        public ArtLayerSorterRootLens RegisterRoot(Transform root, int subordering)
        {
            ArtLayerSorterRootLens previous;
            if (rootTransforms.TryGetValue(root, out previous))
            {
                previous.Finish();
            }

            ArtLayerSorterRootLens lens = new ArtLayerSorterRootLens { Parent = this, Transform = root, Subordering = subordering };
            rootTransforms[root] = lens;
            rootsChanged = true;
            lens.Always(() =>
            {
                if (lens.Parent == this)
                {
                    lens.RemoveFromParent();
                    rootsChanged = true;
                }
            });
            return lens;
        }

        private void LateUpdate()
        {
            context.CanOptimizeRearrange = !rootsChanged;
            order.Clear();
            foreach (ArtLayerSorterRootLens root in rootTransforms.Values)
            {
                if (!root.CanOptimizeRearrange || root.InverseHierarchy.Count == 0)
                {
                    BuildHierarchy(root);
                    context.CanOptimizeRearrange = false;
                }
                order.Add(root);
            }
            order.Sort(Compare);

            if (context.CanOptimizeRearrange && SameOrder())
            {
                return;
            }

            rootsChanged = false;
            previousOrder.Clear();
            previousOrder.AddRange(order);
            context.CurrentSortOrder = 0;
            context.CurrentLenses.Clear();
            for (int i = 0; i < order.Count; i++)
            {
                order[i].Transform.GetComponentsInChildren(true, renderers);
                for (int j = 0; j < renderers.Count; j++)
                {
                    ArtLayerSorterLens lens = ClaimLens(renderers[j]);
                    if (context.CurrentLenses.Add(lens))
                    {
                        lens.Apply(SortingLayerId, context.CurrentSortOrder++);
                    }
                }
            }

            List<Renderer> released = new List<Renderer>();
            foreach (KeyValuePair<Renderer, ArtLayerSorterLens> pair in rendererLenses)
            {
                if (!context.CurrentLenses.Contains(pair.Value))
                {
                    pair.Value.Finish();
                    released.Add(pair.Key);
                }
            }
            foreach (Renderer renderer in released)
            {
                rendererLenses.Remove(renderer);
            }
        }

        private ArtLayerSorterLens ClaimLens(Renderer renderer)
        {
            ArtLayerSorterLens lens;
            if (!rendererLenses.TryGetValue(renderer, out lens))
            {
                lens = new ArtLayerSorterLens { Renderer = renderer };
                rendererLenses.Add(renderer, lens);
            }
            return lens;
        }

        private static void BuildHierarchy(ArtLayerSorterRootLens root)
        {
            root.InverseHierarchy.Clear();
            for (Transform t = root.Transform; t != null; t = t.parent)
            {
                root.InverseHierarchy.Add(t.GetSiblingIndex());
            }
            root.CanOptimizeRearrange = true;
        }

        private static int Compare(ArtLayerSorterRootLens a, ArtLayerSorterRootLens b)
        {
            if (a.Subordering != b.Subordering)
            {
                return a.Subordering.CompareTo(b.Subordering);
            }
            int i = a.InverseHierarchy.Count - 1;
            int j = b.InverseHierarchy.Count - 1;
            for (; i >= 0 && j >= 0; i--, j--)
            {
                if (a.InverseHierarchy[i] != b.InverseHierarchy[j])
                {
                    return a.InverseHierarchy[i].CompareTo(b.InverseHierarchy[j]);
                }
            }
            return (a.InverseHierarchy.Count - b.InverseHierarchy.Count);
        }

        private bool SameOrder()
        {
            if (order.Count != previousOrder.Count)
            {
                return false;
            }
            for (int i = 0; i < order.Count; i++)
            {
                if (order[i] != previousOrder[i])
                {
                    return false;
                }
            }
            return true;
        }
    }
}

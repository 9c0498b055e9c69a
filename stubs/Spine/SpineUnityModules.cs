// Stand-in for Spine's Unity modules (SkeletonGhost, SkeletonRenderSeparator and its parts renderers): settings and parts are kept, nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

namespace Spine.Unity.Modules
{
    public class SkeletonGhost : MonoBehaviour
    {
        public bool ghostingEnabled = true;
        public float spawnRate = 0.05f;
        public Color32 color = new Color32(255, 255, 255, 0);
        public bool additive = true;
        public int maximumGhosts = 10;
        public float fadeSpeed = 10f;
        public Shader ghostShader;
        public float textureFade = 1f;
    }

    public class SkeletonPartsRenderer : MonoBehaviour
    {
        public MeshRenderer MeshRenderer
        {
            get { return GetComponent<MeshRenderer>(); }
        }
    }

    public class SkeletonRenderSeparator : MonoBehaviour
    {
        public SkeletonRenderer SkeletonRenderer;
        public List<SkeletonPartsRenderer> partsRenderers = new List<SkeletonPartsRenderer>();

        public static SkeletonRenderSeparator AddToSkeletonRenderer(SkeletonRenderer skeletonRenderer, int sortingLayerID = 0, int extraPartsRenderers = 0, int sortingOrderIncrement = 5, int baseSortingOrder = 0)
        {
            SkeletonRenderSeparator separator = skeletonRenderer.gameObject.AddComponent<SkeletonRenderSeparator>();
            separator.SkeletonRenderer = skeletonRenderer;
            int count = skeletonRenderer.separatorSlots.Count + 1 + extraPartsRenderers;
            for (int i = 0; i < count; i++)
            {
                GameObject part = new GameObject(skeletonRenderer.name + " Renderer " + i);
                part.transform.SetParent(skeletonRenderer.transform, false);
                MeshRenderer meshRenderer = part.AddComponent<MeshRenderer>();
                meshRenderer.sortingLayerID = sortingLayerID;
                meshRenderer.sortingOrder = baseSortingOrder + i * sortingOrderIncrement;
                separator.partsRenderers.Add(part.AddComponent<SkeletonPartsRenderer>());
            }
            return separator;
        }

        void OnEnable()
        {
            SetRenderersEnabled(true);
        }

        void OnDisable()
        {
            SetRenderersEnabled(false);
        }

        void SetRenderersEnabled(bool partsEnabled)
        {
            if (SkeletonRenderer == null)
            {
                return;
            }
            MeshRenderer mainRenderer = SkeletonRenderer.GetComponent<MeshRenderer>();
            if (mainRenderer != null)
            {
                mainRenderer.enabled = !partsEnabled;
            }
            foreach (SkeletonPartsRenderer part in partsRenderers)
            {
                part.MeshRenderer.enabled = partsEnabled;
            }
        }
    }
}

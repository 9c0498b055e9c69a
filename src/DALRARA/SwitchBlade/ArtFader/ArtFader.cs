using System.Collections.Generic;
using DALRARA.SwitchBlade.Util.Lenses;
using UnityEngine;

namespace DALRARA.SwitchBlade.ArtFader
{
    public class ArtFader : MonoBehaviour
    {
        private readonly List<ArtFaderRendererLens> renderers = new List<ArtFaderRendererLens>();
        private bool propertiesDirty;

        private void Awake()
        {
            foreach (Renderer renderer in GetComponentsInChildren<Renderer>(true))
            {
                ArtFaderRendererLens lens = new ArtFaderRendererLens { Fader = this, Renderer = renderer };
                lens.IsDirty.UpdateValue(true);
                renderers.Add(lens);
                lens.Always(() => renderers.Remove(lens));
            }
        }

        internal void SetVectorsDirty()
        {
            propertiesDirty = true;
        }

        internal void SetNumbersDirty()
        {
            propertiesDirty = true;
        }

        private void LateUpdate()
        {
            bool dirty = propertiesDirty;
            propertiesDirty = false;
            for (int i = renderers.Count - 1; i >= 0; i--)
            {
                ArtFaderRendererLens lens = renderers[i];
                if (lens.Renderer == null)
                {
                    lens.Finish();
                    continue;
                }
                if (dirty || lens.Renderer.sharedMaterial != lens.LastMaterial)
                {
                    lens.IsDirty.UpdateValue(true);
                }
                if (lens.IsDirty.Current)
                {
                    lens.UpdatePropertyBlock();
                }
            }
        }

        internal void UpdateBlock(ArtFaderRendererLens lens)
        {
            lens.LastMaterial = lens.Renderer.sharedMaterial;
            lens.IsDirty.UpdateValue(false);
        }
    }
}

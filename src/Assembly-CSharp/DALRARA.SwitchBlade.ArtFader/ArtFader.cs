using System.Collections.Generic;
using DALRARA.SwitchBlade.Util.Lenses;
using UnityEngine;

namespace DALRARA.SwitchBlade.ArtFader
{
    public class ArtFader : MonoBehaviour
    {
        private static readonly int ColorId = Shader.PropertyToID("_Color");

        private readonly List<ArtFaderRendererLens> renderers = new List<ArtFaderRendererLens>();
        private readonly List<FaderOpacityLens> opacities = new List<FaderOpacityLens>();
        private readonly List<FaderColorLens> colors = new List<FaderColorLens>();
        private readonly List<FaderVectorLens> vectors = new List<FaderVectorLens>();
        private readonly List<FaderNumberLens> numbers = new List<FaderNumberLens>();
        private readonly HashSet<int> colorIds = new HashSet<int> { ColorId };
        private readonly HashSet<int> vectorIds = new HashSet<int>();
        private readonly HashSet<int> numberIds = new HashSet<int>();
        private readonly MaterialPropertyBlock block = new MaterialPropertyBlock();
        private bool propertiesDirty;

        private void Awake()
        {
            foreach (Renderer renderer in GetComponentsInChildren<Renderer>(true))
            {
                AddRenderer(renderer);
            }
        }

        public ArtFaderRendererLens AddRenderer(Renderer renderer)
        {
            ArtFaderRendererLens lens = new ArtFaderRendererLens { Fader = this, Renderer = renderer };
            lens.IsDirty.UpdateValue(true);
            renderers.Add(lens);
            lens.Always(() => renderers.Remove(lens));
            return lens;
        }

        public FaderOpacityLens RequestOpacity()
        {
            return Track(opacities, new FaderOpacityLens { Fader = this, Opacity = 1f });
        }

        public FaderColorLens RequestColor(string property)
        {
            int id = Shader.PropertyToID(property);
            colorIds.Add(id);
            return Track(colors, new FaderColorLens { Fader = this, PropertyId = id });
        }

        public FaderVectorLens RequestVector(string property)
        {
            int id = Shader.PropertyToID(property);
            vectorIds.Add(id);
            return Track(vectors, new FaderVectorLens { Fader = this, PropertyId = id });
        }

        public FaderNumberLens RequestNumber(string property)
        {
            int id = Shader.PropertyToID(property);
            numberIds.Add(id);
            return Track(numbers, new FaderNumberLens { Fader = this, PropertyId = id });
        }

        internal void SetVectorsDirty()
        {
            propertiesDirty = true;
        }

        internal void SetNumbersDirty()
        {
            propertiesDirty = true;
        }

        private T Track<T>(List<T> lenses, T lens) where T : Lens
        {
            lenses.Add(lens);
            propertiesDirty = true;
            lens.Always(() =>
            {
                lenses.Remove(lens);
                propertiesDirty = true;
            });
            return lens;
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
            lens.Renderer.GetPropertyBlock(block);
            foreach (int id in colorIds)
            {
                Color color = Color.white;
                foreach (FaderColorLens colorLens in colors)
                {
                    if (colorLens.PropertyId == id)
                    {
                        color *= colorLens.Color;
                    }
                }
                if (id == ColorId)
                {
                    foreach (FaderOpacityLens opacity in opacities)
                    {
                        color.a *= opacity.Opacity;
                    }
                }
                block.SetColor(id, color);
            }
            foreach (int id in vectorIds)
            {
                Vector4 vector = Vector4.zero;
                foreach (FaderVectorLens vectorLens in vectors)
                {
                    if (vectorLens.PropertyId == id)
                    {
                        vector += vectorLens.Vector;
                    }
                }
                block.SetVector(id, vector);
            }
            foreach (int id in numberIds)
            {
                float number = 1f;
                foreach (FaderNumberLens numberLens in numbers)
                {
                    if (numberLens.PropertyId == id)
                    {
                        number *= numberLens.Number;
                    }
                }
                block.SetFloat(id, number);
            }
            lens.Renderer.SetPropertyBlock(block);
            lens.LastMaterial = lens.Renderer.sharedMaterial;
            lens.IsDirty.UpdateValue(false);
        }
    }
}

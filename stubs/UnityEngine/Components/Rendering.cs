// Stand-in for UnityEngine's Canvas, CanvasGroup, renderers, MaterialPropertyBlock and ParticleSystem: settings are kept, nothing is drawn or simulated.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay,
        ScreenSpaceCamera,
        WorldSpace
    }

    [RequireComponent(typeof(RectTransform))]
    public class Canvas : Behaviour
    {
        [SerializeField]
        private RenderMode m_RenderMode = RenderMode.ScreenSpaceOverlay;

        [SerializeField]
        private Camera m_Camera;

        [SerializeField]
        private float m_PlaneDistance = 100f;

        [SerializeField]
        private bool m_OverrideSorting;

        [SerializeField]
        private int m_SortingOrder;

        public RenderMode renderMode
        {
            get { return m_RenderMode; }
            set { m_RenderMode = value; }
        }

        public Camera worldCamera
        {
            get { return m_Camera; }
            set { m_Camera = value; }
        }

        public float planeDistance
        {
            get { return m_PlaneDistance; }
            set { m_PlaneDistance = value; }
        }

        public bool overrideSorting
        {
            get { return m_OverrideSorting; }
            set { m_OverrideSorting = value; }
        }

        public int sortingOrder
        {
            get { return m_SortingOrder; }
            set { m_SortingOrder = value; }
        }

        private void Awake()
        {
            UnityEngine.EventSystems.RectTransformSwap.IfRequired(this);
        }
    }

    public class CanvasGroup : Behaviour
    {
        [SerializeField]
        private float m_Alpha = 1f;

        [SerializeField]
        private bool m_Interactable = true;

        [SerializeField]
        private bool m_BlocksRaycasts = true;

        public float alpha
        {
            get { return m_Alpha; }
            set { m_Alpha = Mathf.Clamp01(value); }
        }

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        public bool blocksRaycasts
        {
            get { return m_BlocksRaycasts; }
            set { m_BlocksRaycasts = value; }
        }
    }

    public sealed class MaterialPropertyBlock
    {
        private readonly Dictionary<int, object> values = new Dictionary<int, object>();

        public void SetColor(string name, Color value)
        {
            SetColor(Shader.PropertyToID(name), value);
        }

        public void SetColor(int nameID, Color value)
        {
            values[nameID] = value;
        }

        public void SetFloat(int nameID, float value)
        {
            values[nameID] = value;
        }

        public void SetVector(int nameID, Vector4 value)
        {
            values[nameID] = value;
        }

        public Color GetColor(int nameID)
        {
            object value;
            return values.TryGetValue(nameID, out value) ? (Color)value : default(Color);
        }

        public float GetFloat(int nameID)
        {
            object value;
            return values.TryGetValue(nameID, out value) ? (float)value : 0f;
        }

        public Vector4 GetVector(int nameID)
        {
            object value;
            return values.TryGetValue(nameID, out value) ? (Vector4)value : Vector4.zero;
        }

        internal void CopyTo(MaterialPropertyBlock target)
        {
            target.values.Clear();
            foreach (KeyValuePair<int, object> pair in values)
            {
                target.values[pair.Key] = pair.Value;
            }
        }
    }

    public class Renderer : Component
    {
        [SerializeField]
        private Material[] m_Materials = new Material[0];

        [SerializeField]
        private int m_SortingOrder;

        [SerializeField]
        private int m_SortingLayerID;

        [SerializeField]
        private bool m_Enabled = true;

        private bool instanced;
        private readonly MaterialPropertyBlock block = new MaterialPropertyBlock();

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        public int sortingOrder
        {
            get { return m_SortingOrder; }
            set { m_SortingOrder = value; }
        }

        public int sortingLayerID
        {
            get { return m_SortingLayerID; }
            set { m_SortingLayerID = value; }
        }

        public Material material
        {
            get
            {
                Instance();
                return m_Materials.Length > 0 ? m_Materials[0] : null;
            }
            set
            {
                m_Materials = new[] { value };
                instanced = true;
            }
        }

        public Material[] materials
        {
            get
            {
                Instance();
                return (Material[])m_Materials.Clone();
            }
            set
            {
                m_Materials = value == null ? new Material[0] : (Material[])value.Clone();
                instanced = true;
            }
        }

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
        }

        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            (properties ?? new MaterialPropertyBlock()).CopyTo(block);
        }

        public void GetPropertyBlock(MaterialPropertyBlock dest)
        {
            block.CopyTo(dest);
        }

        private void Instance()
        {
            if (instanced)
            {
                return;
            }
            instanced = true;
            if (m_Materials.Length == 0)
            {
                m_Materials = new[] { new Material((Shader)null) { name = name + " (Instance)" } };
                return;
            }
            for (int i = 0; i < m_Materials.Length; i++)
            {
                if (m_Materials[i] != null)
                {
                    Material copy = new Material(m_Materials[i]);
                    copy.name = m_Materials[i].name + " (Instance)";
                    m_Materials[i] = copy;
                }
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        [SerializeField]
        private Color m_Color = Color.white;

        public Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }
    }

    public class ParticleSystem : Component
    {
        public struct MainModule
        {
            private readonly ParticleSystem owner;

            internal MainModule(ParticleSystem owner)
            {
                this.owner = owner;
            }

            public float duration
            {
                get { return owner.m_Duration; }
                set { owner.m_Duration = value; }
            }

            public bool loop
            {
                get { return owner.m_Looping; }
                set { owner.m_Looping = value; }
            }
        }

        [SerializeField]
        private float m_Duration = 5f;

        [SerializeField]
        private bool m_Looping = true;

        private bool playing;
        private float playStart;

        public MainModule main
        {
            get { return new MainModule(this); }
        }

        public bool isPlaying
        {
            get
            {
                if (playing && !m_Looping && Time.time - playStart >= m_Duration)
                {
                    playing = false;
                }
                return playing;
            }
        }

        public void Play()
        {
            PlaySelf();
            foreach (ParticleSystem child in Children())
            {
                child.PlaySelf();
            }
        }

        public void Stop()
        {
            playing = false;
            foreach (ParticleSystem child in Children())
            {
                child.playing = false;
            }
        }

        private void PlaySelf()
        {
            if (!playing)
            {
                playStart = Time.time;
                playing = true;
            }
        }

        private IEnumerable<ParticleSystem> Children()
        {
            foreach (ParticleSystem system in GetComponentsInChildren<ParticleSystem>(true))
            {
                if (system != this)
                {
                    yield return system;
                }
            }
        }
    }
}

// Stand-in for UnityEngine's Animator and its controller types: parameters and per-layer current state are kept, states run for their length in frame time and transitions are taken at the frame's animator update, no blending.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimatorControllerParameter
    {
        public string name { get; set; }

        public int nameHash
        {
            get { return Animator.StringToHash(name); }
        }
    }

    public struct AnimatorStateInfo
    {
        private readonly string stateName;

        internal AnimatorStateInfo(string stateName, float normalizedTime)
        {
            this.stateName = stateName ?? string.Empty;
            shortNameHash = Animator.StringToHash(this.stateName);
            this.normalizedTime = normalizedTime;
        }

        public int shortNameHash { get; }
        public float normalizedTime { get; }

        public bool IsName(string name)
        {
            if (name == null || stateName.Length == 0)
            {
                return false;
            }
            return name == stateName || name.EndsWith("." + stateName, StringComparison.Ordinal);
        }
    }

    public class RuntimeAnimatorController : Object
    {
        private class State
        {
            public string name;
            public float length;
            public string next;
        }

        private class Transition
        {
            public string from;
            public string parameter;
            public bool value;
            public string to;
        }

        private readonly Dictionary<string, State> states = new Dictionary<string, State>();
        private readonly List<Transition> transitions = new List<Transition>();
        private readonly Dictionary<int, string> defaultStates = new Dictionary<int, string>();

        public static RuntimeAnimatorController Shared { get; } = new RuntimeAnimatorController { name = "Shared" };

        public int layerCount { get; set; } = 1;

        public void AddState(string stateName, float length = 1f, string nextState = null)
        {
            states[stateName] = new State { name = stateName, length = length > 0f ? length : 1f, next = nextState };
        }

        public void SetDefaultState(int layer, string stateName)
        {
            defaultStates[layer] = stateName;
            layerCount = Math.Max(layerCount, layer + 1);
        }

        public void AddTransition(string fromState, string parameter, bool value, string toState)
        {
            transitions.Add(new Transition { from = fromState, parameter = parameter, value = value, to = toState });
        }

        public void Clear()
        {
            states.Clear();
            transitions.Clear();
            defaultStates.Clear();
            layerCount = 1;
        }

        internal static RuntimeAnimatorController FromData(System.Text.Json.JsonElement data, string assetName)
        {
            RuntimeAnimatorController controller = new RuntimeAnimatorController { name = assetName };
            System.Text.Json.JsonElement value;
            if (data.TryGetProperty("states", out value))
            {
                foreach (System.Text.Json.JsonElement state in value.EnumerateArray())
                {
                    System.Text.Json.JsonElement length;
                    System.Text.Json.JsonElement next;
                    controller.AddState(state.GetProperty("name").GetString(), state.TryGetProperty("length", out length) ? length.GetSingle() : 1f, state.TryGetProperty("next", out next) ? next.GetString() : null);
                }
            }
            if (data.TryGetProperty("defaultState", out value))
            {
                controller.SetDefaultState(0, value.GetString());
            }
            if (data.TryGetProperty("transitions", out value))
            {
                foreach (System.Text.Json.JsonElement t in value.EnumerateArray())
                {
                    controller.AddTransition(t.GetProperty("from").GetString(), t.GetProperty("parameter").GetString(), t.GetProperty("value").GetBoolean(), t.GetProperty("to").GetString());
                }
            }
            return controller;
        }

        internal string DefaultState(int layer)
        {
            string state;
            return defaultStates.TryGetValue(layer, out state) ? state : string.Empty;
        }

        internal float LengthOf(string stateName)
        {
            State state;
            return stateName != null && states.TryGetValue(stateName, out state) ? state.length : 1f;
        }

        internal string NextAfter(string stateName)
        {
            State state;
            return stateName != null && states.TryGetValue(stateName, out state) ? state.next : null;
        }

        internal string StateForName(int hash)
        {
            foreach (string stateName in states.Keys)
            {
                if (Animator.StringToHash(stateName) == hash)
                {
                    return stateName;
                }
            }
            return null;
        }

        internal IEnumerable<string> ParameterNames()
        {
            foreach (Transition t in transitions)
            {
                yield return t.parameter;
            }
        }

        internal string Follow(string current, Func<string, bool?> read, out string consumed)
        {
            consumed = null;
            foreach (Transition t in transitions)
            {
                if (t.from != null && t.from != current)
                {
                    continue;
                }
                if (t.to == current)
                {
                    continue;
                }
                bool? value = read(t.parameter);
                if (value.HasValue && value.Value == t.value)
                {
                    consumed = t.parameter;
                    return t.to;
                }
            }
            return null;
        }
    }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }

    public class Animator : Behaviour
    {
        private class LayerState
        {
            public string name = string.Empty;
            public float elapsed;
            public float lastSample;
        }

        private readonly Dictionary<int, object> values = new Dictionary<int, object>();
        private readonly Dictionary<int, string> names = new Dictionary<int, string>();
        private readonly HashSet<int> triggers = new HashSet<int>();
        private readonly Dictionary<int, LayerState> layers = new Dictionary<int, LayerState>();
        private static readonly List<Animator> enabledAnimators = new List<Animator>();
        private float playbackSpeed = 1f;

        [SerializeField]
        private RuntimeAnimatorController m_Controller = RuntimeAnimatorController.Shared;

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return m_Controller; }
            set
            {
                m_Controller = value;
                layers.Clear();
            }
        }

        public float speed
        {
            get { return playbackSpeed; }
            set
            {
                SampleAll();
                playbackSpeed = value;
            }
        }

        public bool isInitialized
        {
            get { return isActiveAndEnabled; }
        }

        public int layerCount
        {
            get
            {
                int count = m_Controller == null ? 1 : m_Controller.layerCount;
                foreach (int layer in layers.Keys)
                {
                    count = Math.Max(count, layer + 1);
                }
                return count;
            }
        }

        public AnimatorControllerParameter[] parameters
        {
            get
            {
                Dictionary<int, AnimatorControllerParameter> list = new Dictionary<int, AnimatorControllerParameter>();
                if (m_Controller != null)
                {
                    foreach (string parameter in m_Controller.ParameterNames())
                    {
                        list[StringToHash(parameter)] = new AnimatorControllerParameter { name = parameter };
                    }
                }
                foreach (KeyValuePair<int, string> pair in names)
                {
                    list[pair.Key] = new AnimatorControllerParameter { name = pair.Value };
                }
                return new List<AnimatorControllerParameter>(list.Values).ToArray();
            }
        }

        public static int StringToHash(string name)
        {
            unchecked
            {
                uint hash = 2166136261;
                foreach (char c in name ?? string.Empty)
                {
                    hash = (hash ^ c) * 16777619;
                }
                return (int)hash;
            }
        }

        public void SetTrigger(string name)
        {
            SetTrigger(Remember(name));
        }

        public void SetTrigger(int id)
        {
            triggers.Add(id);
            values[id] = true;
        }

        public void ResetTrigger(string name)
        {
            ResetTrigger(Remember(name));
        }

        public void ResetTrigger(int id)
        {
            triggers.Add(id);
            values[id] = false;
        }

        public void SetBool(string name, bool value)
        {
            SetBool(Remember(name), value);
        }

        public void SetBool(int id, bool value)
        {
            values[id] = value;
        }

        public bool GetBool(string name)
        {
            return GetBool(StringToHash(name));
        }

        public bool GetBool(int id)
        {
            object value;
            return values.TryGetValue(id, out value) && value is bool && (bool)value;
        }

        public void SetFloat(string name, float value)
        {
            SetFloat(Remember(name), value);
        }

        public void SetFloat(int id, float value)
        {
            values[id] = value;
        }

        public float GetFloat(string name)
        {
            return GetFloat(StringToHash(name));
        }

        public float GetFloat(int id)
        {
            object value;
            return values.TryGetValue(id, out value) && value is float ? (float)value : 0f;
        }

        public void SetInteger(string name, int value)
        {
            SetInteger(Remember(name), value);
        }

        public void SetInteger(int id, int value)
        {
            values[id] = value;
        }

        public int GetInteger(string name)
        {
            return GetInteger(StringToHash(name));
        }

        public int GetInteger(int id)
        {
            object value;
            return values.TryGetValue(id, out value) && value is int ? (int)value : 0;
        }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            Enter(stateName ?? string.Empty, layer < 0 ? 0 : layer, normalizedTime);
        }

        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            int index = layer < 0 ? 0 : layer;
            string stateName = m_Controller == null ? null : m_Controller.StateForName(stateNameHash);
            if (stateName == null)
            {
                LayerState current = Layer(index);
                stateName = StringToHash(current.name) == stateNameHash ? current.name : stateNameHash.ToString();
            }
            Enter(stateName, index, normalizedTime);
        }

        public void CrossFade(int stateHashName, float normalizedTransitionDuration, int layer, float normalizedTimeOffset)
        {
            Play(stateHashName, layer, normalizedTimeOffset);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            LayerState state = Layer(layerIndex);
            Sample(state);
            return new AnimatorStateInfo(state.name, state.elapsed / LengthOf(state.name));
        }

        public bool IsInTransition(int layerIndex)
        {
            return false;
        }

        public void Update(float deltaTime)
        {
            SampleAll();
            foreach (LayerState state in layers.Values)
            {
                state.elapsed += deltaTime * playbackSpeed;
            }
            Advance();
        }

        internal static void UpdateEnabled()
        {
            foreach (Animator animator in enabledAnimators.ToArray())
            {
                animator.Update(0f);
            }
        }

        public void Rebind()
        {
            values.Clear();
            triggers.Clear();
            layers.Clear();
        }

        public void StopPlayback()
        {
        }

        private void OnEnable()
        {
            if (!enabledAnimators.Contains(this))
            {
                enabledAnimators.Add(this);
            }
        }

        private void OnDisable()
        {
            enabledAnimators.Remove(this);
        }

        private int Remember(string name)
        {
            int id = StringToHash(name);
            names[id] = name;
            return id;
        }

        private LayerState Layer(int layer)
        {
            LayerState state;
            if (!layers.TryGetValue(layer, out state))
            {
                state = new LayerState { name = m_Controller == null ? string.Empty : m_Controller.DefaultState(layer), lastSample = Time.time };
                layers[layer] = state;
            }
            return state;
        }

        private float LengthOf(string stateName)
        {
            return m_Controller == null ? 1f : m_Controller.LengthOf(stateName);
        }

        private void Enter(string stateName, int layer, float normalizedTime)
        {
            LayerState state = Layer(layer);
            state.name = stateName;
            state.lastSample = Time.time;
            state.elapsed = float.IsNegativeInfinity(normalizedTime) || float.IsNaN(normalizedTime) ? 0f : normalizedTime * LengthOf(stateName);
        }

        private void Sample(LayerState state)
        {
            float now = Time.time;
            if (isActiveAndEnabled)
            {
                state.elapsed += (now - state.lastSample) * playbackSpeed;
            }
            state.lastSample = now;
        }

        private void SampleAll()
        {
            foreach (LayerState state in layers.Values)
            {
                Sample(state);
            }
        }

        private void Advance()
        {
            if (m_Controller == null)
            {
                return;
            }
            List<int> indices = new List<int>(layers.Keys);
            if (!indices.Contains(0))
            {
                indices.Add(0);
            }
            foreach (int index in indices)
            {
                LayerState state = Layer(index);
                for (int step = 0; step < 8; step++)
                {
                    string consumed;
                    string next = m_Controller.Follow(state.name, ReadCondition, out consumed);
                    if (next != null)
                    {
                        int id = StringToHash(consumed);
                        if (triggers.Contains(id))
                        {
                            values[id] = false;
                        }
                        Enter(next, index, 0f);
                        continue;
                    }
                    string after = m_Controller.NextAfter(state.name);
                    float length = LengthOf(state.name);
                    if (after != null && state.elapsed >= length)
                    {
                        float over = state.elapsed - length;
                        Enter(after, index, 0f);
                        state.elapsed = over;
                        continue;
                    }
                    break;
                }
            }
        }

        private bool? ReadCondition(string parameter)
        {
            object value;
            return parameter != null && values.TryGetValue(StringToHash(parameter), out value) && value is bool && (bool)value;
        }
    }
}

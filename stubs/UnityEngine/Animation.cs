// Stand-in for UnityEngine.Animator (Unity engine): parameters as set, and a placeholder controller whose states carry a length, float curves and animation events.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class AnimatorControllerEvent
    {
        public float time;
        public string functionName;
        public object parameter;
    }

    public class AnimatorControllerState
    {
        public string name;
        public float length = 1f;
        public bool loop;
        public string next;
        public string enterWhen;
        public float enterValue = 1f;
        public string from; // when set, the condition only leads here from that state, whenever it holds there (a trigger set meanwhile stays pending)
        public Dictionary<string, AnimationCurve> curves = new Dictionary<string, AnimationCurve>();
        public List<AnimatorControllerEvent> events = new List<AnimatorControllerEvent>();
    }

    public class RuntimeAnimatorController : Object
    {
        public List<AnimatorControllerState> states = new List<AnimatorControllerState>();

        public AnimatorControllerState Find(string stateName) => states.Find(s => s.name == stateName);
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<int, float> parameters = new Dictionary<int, float>();
        readonly HashSet<int> triggers = new HashSet<int>();
        readonly HashSet<AnimatorControllerState> conditionsHeld = new HashSet<AnimatorControllerState>();
        AnimatorControllerState state;
        float normalizedTime;
        bool justEntered;

        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1f;

        public static int StringToHash(string name)
        {
            uint hash = 2166136261;
            foreach (char c in name)
            {
                hash = (hash ^ c) * 16777619;
            }
            return (int)hash;
        }

        public void SetFloat(int id, float value) => parameters[id] = value;

        public void SetInteger(int id, int value) => parameters[id] = value;

        public void SetBool(int id, bool value) => parameters[id] = value ? 1f : 0f;

        public void SetTrigger(int id)
        {
            triggers.Add(id);
            parameters[id] = 1f;
        }

        public void ResetTrigger(int id)
        {
            triggers.Add(id);
            parameters[id] = 0f;
        }

        public float GetFloat(int id)
        {
            if (state != null)
            {
                foreach (var curve in state.curves)
                {
                    if (StringToHash(curve.Key) == id)
                    {
                        return curve.Value.Evaluate(state.loop ? normalizedTime % 1f : Mathf.Min(normalizedTime, 1f));
                    }
                }
            }
            return parameters.TryGetValue(id, out float value) ? value : 0f;
        }

        public void Play(string stateName) => Play(stateName, -1);

        /// <summary>
        /// The layer is ignored and the switch happens at once. An unknown name does nothing,
        /// whereas Unity logs a warning and applies Play at its next update.
        /// </summary>
        public void Play(string stateName, int layer)
        {
            var target = runtimeAnimatorController?.Find(stateName);
            if (target != null)
            {
                Enter(target);
            }
        }

        public void Rebind()
        {
            parameters.Clear();
            conditionsHeld.Clear();
            state = null;
        }

        void Enter(AnimatorControllerState target)
        {
            state = target;
            normalizedTime = 0f;
            justEntered = true;
        }

        void OnDisable() => Rebind();

        void Update()
        {
            Advance(Time.deltaTime);
        }

        /// <summary>
        /// Moves the state on by deltaTime times speed over the state's length and fires events
        /// whose times are crossed. Unlike Unity, transitions are instant with no blending, and
        /// conditions are checked only at the start of each step. A non-looping state passes to its
        /// next state once it reaches its end.
        /// </summary>
        public void Advance(float deltaTime)
        {
            if (runtimeAnimatorController == null || runtimeAnimatorController.states.Count == 0)
            {
                return;
            }
            if (state == null)
            {
                Enter(runtimeAnimatorController.states[0]);
            }
            CheckConditions();
            var current = state;
            float from = justEntered ? -1e-6f : normalizedTime;
            justEntered = false;
            float to = normalizedTime + deltaTime * speed / Mathf.Max(current.length, 1e-4f);
            normalizedTime = to;
            foreach (var e in current.events)
            {
                int cycles = current.loop ? Mathf.Min(Mathf.FloorToInt(to) - Mathf.FloorToInt(from), 16) : 0;
                for (int k = 0; k <= cycles; k++)
                {
                    float at = (current.loop ? Mathf.FloorToInt(from) + k : 0) + e.time;
                    if (at > from && at <= to)
                    {
                        SendEvent(e);
                        if (state != current || !isActiveAndEnabled)
                        {
                            return;
                        }
                    }
                }
            }
            if (!current.loop && to >= 1f && !string.IsNullOrEmpty(current.next))
            {
                var next = runtimeAnimatorController.Find(current.next);
                if (next != null)
                {
                    Enter(next);
                }
            }
        }

        void CheckConditions()
        {
            foreach (var s in runtimeAnimatorController.states)
            {
                if (string.IsNullOrEmpty(s.enterWhen))
                {
                    continue;
                }
                int id = StringToHash(s.enterWhen);
                bool holds = parameters.TryGetValue(id, out float value) && Mathf.Approximately(value, s.enterValue);
                if (holds && (s.from == null ? conditionsHeld.Add(s) : s.from == state?.name))
                {
                    if (triggers.Contains(id))
                    {
                        parameters[id] = 0f;
                        conditionsHeld.Remove(s);
                    }
                    Enter(s);
                }
                else if (!holds)
                {
                    conditionsHeld.Remove(s);
                }
            }
        }

        /// <summary>
        /// With no matching method on any MonoBehaviour, the event is dropped silently, whereas
        /// Unity logs that the animation event has no receiver.
        /// </summary>
        void SendEvent(AnimatorControllerEvent e)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            foreach (var behaviour in GetComponents<MonoBehaviour>())
            {
                for (var type = behaviour.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
                {
                    var method = Array.Find(type.GetMethods(flags | BindingFlags.DeclaredOnly),
                        m => m.Name == e.functionName && m.GetParameters().Length <= 1);
                    if (method != null)
                    {
                        try
                        {
                            method.Invoke(behaviour, method.GetParameters().Length == 0 ? null : new[] { e.parameter });
                        }
                        catch (TargetInvocationException ex)
                        {
                            EngineLoop.Report(ex.InnerException);
                        }
                        break;
                    }
                }
            }
        }
    }
}

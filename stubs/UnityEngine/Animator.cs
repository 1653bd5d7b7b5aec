// Stand-in for Unity's Animator: parameters, a state machine built in code (RuntimeAnimatorController), state info, animation events.
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    // Built by the host or a test:
    //   var c = new RuntimeAnimatorController();
    //   c.AddState("idle", 1f, loop: true).AddState("open").AddState("opened");
    //   c.AddTransition("idle", "open", "open");     // bool "open" true, or trigger "open" set (consumed)
    //   c.AddTransition("open", "opened");           // no condition: fires when the state's length has played
    //   c.AddTransition("Any State", "idle", "!open", "cpt > 5", "n == 2");
    //   c.AddEvent("open", 0.5f, "playSound", "door"); // SendMessage when normalizedTime reaches 0.5
    //   c.Blend("open", 0.25f);                       // transitions out of "open" take 0.25 s, "open" staying current
    // The first state added is the default state.
    public class RuntimeAnimatorController : Object
    {
        internal class State
        {
            public string name;
            public float length;
            public bool loop;
            public int fullHash, shortHash;
            public List<Transition> transitions = new List<Transition>();
            public List<(float time, string function, object arg)> events = new List<(float, string, object)>();
        }

        internal class Condition
        {
            public string param;
            public char op; // 't' true/trigger, 'f' false, '>', '<', '='
            public float value;
        }

        internal class Transition
        {
            public State to;
            public List<Condition> conditions = new List<Condition>();
            public float duration;
        }

        internal const string AnyState = "Any State";
        internal readonly List<State> states = new List<State>();
        internal readonly List<Transition> anyTransitions = new List<Transition>();

        public RuntimeAnimatorController() { }

        public RuntimeAnimatorController AddState(string name, float length = 1f, bool loop = false)
        {
            states.Add(new State
            {
                name = name, length = length, loop = loop,
                fullHash = Animator.StringToHash("Base Layer." + name), shortHash = Animator.StringToHash(name)
            });
            return this;
        }

        public RuntimeAnimatorController AddTransition(string from, string to, params string[] conditions)
        {
            var t = new Transition { to = Find(to) };
            foreach (var c in conditions)
            {
                var parts = c.Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 1)
                    t.conditions.Add(c.StartsWith("!") ? new Condition { param = c.Substring(1), op = 'f' } : new Condition { param = c, op = 't' });
                else
                    t.conditions.Add(new Condition { param = parts[0], op = parts[1][0], value = float.Parse(parts[2], CultureInfo.InvariantCulture) });
            }
            (from == AnyState ? anyTransitions : Find(from).transitions).Add(t);
            return this;
        }

        public RuntimeAnimatorController AddEvent(string state, float normalizedTime, string function, object arg = null)
        {
            Find(state).events.Add((normalizedTime, function, arg));
            return this;
        }

        public RuntimeAnimatorController Blend(string from, float seconds)
        {
            foreach (var t in Find(from).transitions) t.duration = seconds;
            return this;
        }

        internal State Find(string name)
        {
            foreach (var s in states)
                if (s.name == name || "Base Layer." + s.name == name) return s;
            throw new System.ArgumentException("No animator state " + name);
        }
    }

    public struct AnimatorStateInfo
    {
        internal string name;
        public int fullPathHash { get; internal set; }
        public int shortNameHash { get; internal set; }
        public int nameHash { get { return fullPathHash; } }
        public float normalizedTime { get; internal set; }
        public float length { get; internal set; }
        public bool loop { get; internal set; }

        public bool IsName(string name)
        {
            if (this.name == null) return false;
            int h = Animator.StringToHash(name);
            return h == fullPathHash || h == shortNameHash;
        }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly HashSet<string> triggers = new HashSet<string>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        RuntimeAnimatorController controller;
        RuntimeAnimatorController.State state;
        RuntimeAnimatorController.Transition leaving;
        float stateTime, leaveTime;
        bool fresh;

        public float speed { get; set; } = 1f;

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return controller; }
            set
            {
                if (value == controller) return;
                controller = value;
                // The parameters are the controller's: a new one starts from its defaults.
                bools.Clear(); triggers.Clear(); floats.Clear(); ints.Clear();
                Enter(controller != null && controller.states.Count > 0 ? controller.states[0] : null);
            }
        }

        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name ?? ""))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            return unchecked((int)~crc);
        }

        public void SetBool(string name, bool value) { bools[name] = value; }
        /// <summary>
        /// A parameter that was never set reads as false here with no message, whereas Unity logs a
        /// warning that the parameter does not exist.
        /// </summary>
        public bool GetBool(string name) { return bools.TryGetValue(name, out var v) && v; }
        public void SetTrigger(string name) { bools[name] = true; triggers.Add(name); }
        public void SetFloat(string name, float value) { floats[name] = value; }
        public int GetInteger(string name) { return ints.TryGetValue(name, out var v) ? v : 0; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
        {
            // The layer argument is ignored because this stub has a single layer, whereas Unity
            // returns the state of the layer asked for.
            if (state == null) return new AnimatorStateInfo();
            return new AnimatorStateInfo
            {
                name = state.name, fullPathHash = state.fullHash, shortNameHash = state.shortHash,
                normalizedTime = Normalized(stateTime), length = state.length, loop = state.loop
            };
        }

        float Normalized(float t) { return state.length > 0f ? t / state.length : 1f; }

        void Enter(RuntimeAnimatorController.State s)
        {
            state = s;
            leaving = null;
            stateTime = 0f;
            fresh = true;
        }

        void Update()
        {
            if (state == null) return;
            float from = fresh ? -1f : Normalized(stateTime);
            fresh = false;
            stateTime += Time.deltaTime * speed;
            float to = Normalized(stateTime);
            if (to > from) FireEvents(from, to);
            if (state == null || controller == null) return;
            if (leaving != null)
            {
                // A transition with a duration keeps its source as the current state until it ends.
                if ((leaveTime -= Time.deltaTime * speed) <= 0f) Enter(leaving.to);
                return;
            }
            var t = Pick(controller.anyTransitions, true) ?? Pick(state.transitions, false);
            if (t == null) return;
            foreach (var c in t.conditions)
                if (triggers.Contains(c.param)) { bools[c.param] = false; triggers.Remove(c.param); }
            if (t.duration > 0f) { leaving = t; leaveTime = t.duration; }
            else Enter(t.to);
        }

        // Events at normalized time e fire once per loop (e, 1 + e, ...) when crossed in (from, to].
        void FireEvents(float from, float to)
        {
            var s = state;
            // Events are sent with SendMessage and DontRequireReceiver, so an event that no
            // component handles is skipped silently, whereas Unity logs an error that the
            // animation event has no receiver.
            foreach (var e in s.events.ToArray())
            {
                float k = s.loop ? Mathf.Max(0f, Mathf.Floor(from - e.time) + 1f) : 0f;
                for (; k + e.time <= to && (s.loop || k == 0f); k++)
                    if (k + e.time > from && state == s)
                        SendMessage(e.function, e.arg, SendMessageOptions.DontRequireReceiver);
            }
        }

        RuntimeAnimatorController.Transition Pick(List<RuntimeAnimatorController.Transition> list, bool any)
        {
            foreach (var t in list)
            {
                if (any && t.to == state) continue;
                if (t.conditions.Count == 0 ? !any && Normalized(stateTime) >= 1f : Holds(t)) return t;
            }
            return null;
        }

        bool Holds(RuntimeAnimatorController.Transition t)
        {
            foreach (var c in t.conditions)
            {
                float v = floats.TryGetValue(c.param, out var f) ? f : GetInteger(c.param);
                bool ok = c.op == 't' ? GetBool(c.param) : c.op == 'f' ? !GetBool(c.param)
                    : c.op == '>' ? v > c.value : c.op == '<' ? v < c.value : v == c.value;
                if (!ok) return false;
            }
            return true;
        }
    }
}

// Stand-in for the Unity engine (it cannot run here): its frame loop, time, input and log. The host (the start, a test) runs it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<(float time, Action action)> timers = new List<(float, Action)>();
        static readonly List<IEnumerator> coroutines = new List<IEnumerator>();
        static int frame;

        internal static void After(float delay, Action action) => timers.Add((Time.time + delay, action));

        internal static void Resume(IEnumerator routine)
        {
            if (routine.MoveNext())
                coroutines.Add(routine);
        }

        // Destroys the whole scene, so that the next one starts fresh.
        public static void Clear()
        {
            objects.ToList().ForEach(go => go.Remove());
            timers.Clear();
            coroutines.Clear();
            Input.axes.Clear();
            frame = 0;
            Time.time = 0f;
        }

        // Frames of a fixed step: Awake, Start, FixedUpdate, the physics step, Update, LateUpdate, then due Invokes, coroutines and delayed Destroys.
        public static void Run(int frames)
        {
            for (int i = 0; i < frames; i++)
            {
                Time.time = ++frame * Time.deltaTime;
                Send("Awake", b => !b.awake && (b.awake = true));
                Send("Start", b => b.enabled && !b.started && (b.started = true));
                Send("FixedUpdate", b => b.enabled);
                foreach (Rigidbody rb in objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components).OfType<Rigidbody>().ToList())
                    rb.Step(Time.fixedDeltaTime);
                Send("Update", b => b.enabled);
                Send("LateUpdate", b => b.enabled);
                foreach (var timer in timers.Where(t => t.time <= Time.time).ToList())
                {
                    timers.Remove(timer);
                    timer.action();
                }
                foreach (IEnumerator routine in coroutines.ToList())
                {
                    coroutines.Remove(routine);
                    Resume(routine);
                }
            }
        }

        // The "due" test also marks a behaviour as woken or started as the message goes out.
        static void Send(string message, Func<MonoBehaviour, bool> due)
        {
            foreach (MonoBehaviour b in objects.SelectMany(go => go.components).OfType<MonoBehaviour>().ToList())
                if (!b.destroyed && b.gameObject.activeInHierarchy && due(b))
                    b.Call(message);
        }
    }

    public static class Time
    {
        public static float deltaTime = 0.02f, fixedDeltaTime = 0.02f, time;
    }

    public static class Input
    {
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0f;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }
}

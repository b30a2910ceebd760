// Stand-in for the Unity engine: the host side of its loop, which Unity itself runs. Levels are
// registered by name in build order with the code that builds them; each frame calls Unity's
// messages (private methods found by reflection), resumes coroutines and runs delayed Destroys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public static readonly List<(string name, Action build)> levels = new List<(string, Action)>();
        public static readonly List<GameObject> scene = new List<GameObject>();
        internal static int? pendingLevel;
        static readonly List<(MonoBehaviour owner, IEnumerator routine)> coroutines = new List<(MonoBehaviour, IEnumerator)>();
        static readonly List<(Object target, float when)> destroys = new List<(Object, float)>();

        // A GameObject kept out of the scene (not found, not updated), to be instantiated.
        public static GameObject Prefab(string name)
        {
            var prefab = new GameObject(name);
            scene.Remove(prefab);
            return prefab;
        }

        // One frame: Start once for new components, Update, coroutines, OnGUI, then delayed
        // Destroys and a pending LoadLevel. GUI input and touches count for this frame only.
        public static void Frame()
        {
            Time.time += Time.deltaTime;
            GUI.drawn.Clear();
            var behaviours = scene.ToList().SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();
            var routines = coroutines.ToList();
            foreach (var b in behaviours.Where(b => !b.started))
            {
                b.started = true;
                Send(b, "Start");
            }
            foreach (var b in behaviours)
                Send(b, "Update");
            foreach (var c in routines)
                if (!c.owner || !(c.routine.Current is WWW www && !www.isDone) && !c.routine.MoveNext())
                    coroutines.Remove(c);
            foreach (var b in behaviours)
                Send(b, "OnGUI");
            GUI.click = null;
            GUI.typed = null;
            foreach (var d in destroys.Where(d => d.when <= Time.time).ToList())
            {
                destroys.Remove(d);
                d.target.destroyed = true;
                if (d.target is GameObject gameObject)
                {
                    scene.Remove(gameObject);
                    gameObject.components.ForEach(c => c.destroyed = true);
                }
            }
            if (pendingLevel is int level)
            {
                pendingLevel = null;
                scene.Clear();
                coroutines.Clear();
                destroys.Clear();
                Application.loadedLevel = level;
                levels[level].build();
            }
        }

        internal static void Send(Component component, string message, params object[] args)
        {
            if (component)
                component.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    ?.Invoke(component, BindingFlags.DoNotWrapExceptions, null, args, null);
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext())
                coroutines.Add((owner, routine));
        }

        internal static void Destroy(Object target, float delay) => destroys.Add((target, Time.time + delay));
    }
}

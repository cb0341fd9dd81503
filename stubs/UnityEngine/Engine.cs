// Stand-in for the engine's player loop, for a host (example/, tests/) that runs the game's scripts
// headless: it sends the scripts' messages by name, whatever their access, runs frames of fixed
// steps and updates, and resumes coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        private const double FixedStep = 0.02;

        private class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public double resumeAt;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<Routine> routines = new List<Routine>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        private static double clock, fixedClock;

        internal static object Send(MonoBehaviour script, string message, params object[] args)
        {
            MethodInfo method;
            if (!methods.TryGetValue((script.GetType(), message), out method))
            {
                method = script.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                methods[(script.GetType(), message)] = method;
            }
            // An exception thrown by a script's method passes straight out to the caller and ends
            // the frame, unlike Unity, which logs it and goes on with the other scripts.
            return method?.Invoke(script, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 0 ? null : args, null);
        }

        private static IEnumerable<MonoBehaviour> Scripts()
        {
            return objects.ToArray().SelectMany(o => o.components.OfType<MonoBehaviour>().ToArray());
        }

        /// <summary>Sends a message to every active script, as the engine does with OnApplicationPause.</summary>
        public static void Broadcast(string message, params object[] args)
        {
            foreach (MonoBehaviour script in Scripts())
            {
                if (script.live)
                {
                    Send(script, message, args);
                }
            }
        }

        private static void Step(string message)
        {
            foreach (MonoBehaviour script in Scripts())
            {
                if (script.live && script.started)
                {
                    Send(script, message);
                }
            }
        }

        // Awake the first time a script's object is active, then OnEnable or OnDisable whenever the
        // script becomes active or inactive in the hierarchy; its coroutines stop with it.
        internal static void Refresh(GameObject gameObject)
        {
            foreach (MonoBehaviour script in gameObject.components.OfType<MonoBehaviour>().ToArray())
            {
                if (!script.awoken && gameObject.activeInHierarchy)
                {
                    script.awoken = true;
                    Send(script, "Awake");
                }
                bool live = gameObject.activeInHierarchy && script.enabled;
                if (live != script.live)
                {
                    script.live = live;
                    Send(script, live ? "OnEnable" : "OnDisable");
                    // Coroutines stop here even when the script is only disabled, unlike Unity,
                    // which stops them only when the object is deactivated or destroyed.
                    routines.RemoveAll(r => !live && r.owner == script);
                }
            }
            foreach (Transform child in gameObject.transform)
            {
                Refresh(child.gameObject);
            }
        }

        internal static void Destroy(GameObject gameObject)
        {
            gameObject.SetActive(false);
            foreach (Transform child in gameObject.transform)
            {
                Destroy(child.gameObject);
            }
            foreach (MonoBehaviour script in gameObject.components.OfType<MonoBehaviour>())
            {
                if (script.awoken)
                {
                    Send(script, "OnDestroy");
                }
            }
            gameObject.components.ForEach(c => c.destroyed = true);
            gameObject.destroyed = true;
            objects.Remove(gameObject);
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            Routine routine = new Routine { owner = owner, body = body };
            if (Advance(routine))
            {
                routines.Add(routine);
            }
        }

        private static bool Advance(Routine routine)
        {
            if (!routine.body.MoveNext())
            {
                return false;
            }
            WaitForSeconds wait = routine.body.Current as WaitForSeconds;
            routine.resumeAt = wait == null ? clock : clock + wait.seconds;
            return true;
        }

        /// <summary>
        /// One frame: Start for scripts that have not started, the fixed steps that fall in it
        /// (FixedUpdate, then physics), Update, then the coroutines whose wait is over.
        /// </summary>
        public static void Frame()
        {
            // Every frame lasts exactly 1/targetFrameRate seconds, or 1/60 when none is set,
            // unlike Unity, where deltaTime is the measured time of the last frame.
            Time.deltaTime = 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60);
            Time.smoothDeltaTime = Time.deltaTime;
            foreach (MonoBehaviour script in Scripts())
            {
                if (script.live && !script.started)
                {
                    script.started = true;
                    Send(script, "Start");
                }
            }
            clock += Time.deltaTime;
            while (fixedClock + FixedStep <= clock + 1e-6)
            {
                fixedClock += FixedStep;
                Step("FixedUpdate");
                Physics2D.Simulate((float)FixedStep);
            }
            Step("Update");
            foreach (Routine routine in routines.ToArray())
            {
                WWW download = routine.body.Current as WWW;
                if (routines.Contains(routine) && clock >= routine.resumeAt - 1e-6 && (download == null || download.isDone) && !Advance(routine))
                {
                    routines.Remove(routine);
                }
            }
        }

        /// <summary>The app quits: OnApplicationQuit, then every object is destroyed.</summary>
        public static void Quit()
        {
            Broadcast("OnApplicationQuit");
            foreach (GameObject root in objects.Where(o => o.transform.parent == null).ToArray())
            {
                Destroy(root);
            }
            routines.Clear();
            clock = fixedClock = 0;
            Input.touches = new Touch[0];
            PlayerPrefs.Unload();
        }
    }
}

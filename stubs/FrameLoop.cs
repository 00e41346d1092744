// The stand-in's own frame loop, in Unity's place: it holds the current scene's GameObjects and
// coroutines and runs one frame at a time when its host asks.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Coroutine
    {
        internal Coroutine(IEnumerator routine) => Routine = routine;

        internal IEnumerator Routine { get; }
        internal int ResumeFrame;
        internal double ResumeTime;
    }

    public static class FrameLoop
    {
        private static List<GameObject> _objects = new List<GameObject>();
        private static List<Coroutine> _coroutines = new List<Coroutine>();
        private static HashSet<MonoBehaviour> _started = new HashSet<MonoBehaviour>();
        private static int _frame;
        private static double _time;

        /// <summary>Forgets every object, coroutine and started behaviour of the scene before.</summary>
        public static void NewScene()
        {
            _objects = new List<GameObject>();
            _coroutines = new List<Coroutine>();
            _started = new HashSet<MonoBehaviour>();
            _frame = 0;
            _time = 0;
        }

        /// <summary>
        /// Runs one frame: Start once and then Update on each enabled MonoBehaviour of an active
        /// GameObject, then each coroutine that is due.
        /// </summary>
        public static void RunFrame(float seconds)
        {
            Time.deltaTime = seconds;
            _frame++;
            _time += seconds;
            foreach (var behaviour in _objects.SelectMany(o => o.Components).OfType<MonoBehaviour>().ToList())
            {
                if (behaviour.enabled && behaviour.gameObject.activeSelf)
                {
                    if (_started.Add(behaviour))
                    {
                        Call(behaviour, "Start");
                    }
                    Call(behaviour, "Update");
                }
            }
            foreach (var coroutine in _coroutines.ToList())
            {
                if (_coroutines.Contains(coroutine) && _frame >= coroutine.ResumeFrame && _time >= coroutine.ResumeTime)
                {
                    Resume(coroutine);
                }
            }
        }

        /// <summary>The frame time run since the scene began.</summary>
        internal static double Elapsed => _time;

        internal static void Add(GameObject gameObject) => _objects.Add(gameObject);

        internal static T Find<T>() => _objects.SelectMany(o => o.Components).OfType<T>().FirstOrDefault();

        /// <summary>Runs the routine to its first yield at once, and on from there in later frames.</summary>
        internal static Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine(routine);
            _coroutines.Add(coroutine);
            Resume(coroutine);
            return coroutine;
        }

        internal static void StopCoroutine(Coroutine coroutine) => _coroutines.Remove(coroutine);

        private static void Resume(Coroutine coroutine)
        {
            if (!coroutine.Routine.MoveNext())
            {
                _coroutines.Remove(coroutine);
                return;
            }
            // null waits for the next frame, WaitForSeconds for that much frame time.
            coroutine.ResumeFrame = _frame + 1;
            coroutine.ResumeTime = _time + ((coroutine.Routine.Current as WaitForSeconds)?.Seconds ?? 0);
        }

        // Unity finds Start and Update by name, public or not.
        private static void Call(MonoBehaviour behaviour, string name) =>
            behaviour.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
                System.Type.EmptyTypes)?.Invoke(behaviour, null);
    }
}

// Stand-in for Unity's UnityEngine: only the members the game's scripts call, doing plain work.
// FrameLoop.cs plays the engine's part of running frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
    }

    public class GameObject : Object
    {
        internal readonly List<Component> Components = new List<Component>();

        public GameObject()
        {
            transform = AddComponent<Transform>();
            FrameLoop.Add(this);
        }

        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            Components.Add(component);
            return component;
        }

        public T GetComponent<T>() => Components.OfType<T>().FirstOrDefault();

        public void SetActive(bool value) => activeSelf = value;
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        private readonly List<Transform> _children = new List<Transform>();
        private Transform _parent;

        /// <summary>
        /// Position is a plain value in this stub, so a child does not move with its parent, unlike
        /// Unity, where moving a Transform moves its children.
        /// </summary>
        public Vector3 position { get; set; }
        public int childCount => _children.Count;

        public Transform GetChild(int index) => _children[index];

        public void SetParent(Transform parent)
        {
            _parent?._children.Remove(this);
            _parent = parent;
            parent?._children.Add(this);
        }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => FrameLoop.StartCoroutine(routine);

        public void StopCoroutine(Coroutine routine) => FrameLoop.StopCoroutine(routine);
    }

    public class AudioSource : Behaviour
    {
        private float _playedAt;

        // There is no clip to end, so a source that was played stays playing.
        public bool isPlaying { get; private set; }

        // The playback position. Play starts the clip over from the beginning.
        public float time => isPlaying ? Time.time - _playedAt : 0f;

        public void Play()
        {
            isPlaying = true;
            _playedAt = Time.time;
        }
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// This stub returns the first Camera of any GameObject, with tags ignored, unlike Unity,
        /// which returns the first enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main => FrameLoop.Find<Camera>();
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
    }

    public class WaitForSeconds
    {
        public WaitForSeconds(float seconds) => Seconds = seconds;

        internal float Seconds { get; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
    }

    public static class Mathf
    {
        public static float Sqrt(float f) => (float)Math.Sqrt(f);
        public static int FloorToInt(float f) => (int)Math.Floor(f);
        // Math.Round rounds half to even, as Unity does.
        public static int RoundToInt(float f) => (int)Math.Round(f);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0f, 1f);
    }

    public static class Random
    {
        // 2^24 + 1 even steps from 0 to 1, both ends included; Shared is safe across threads.
        public static float value => System.Random.Shared.Next(0x1000001) / (float)0x1000000;
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time => (float)FrameLoop.Elapsed;
    }
}

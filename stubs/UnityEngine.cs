// Stand-in for the Unity engine, which these machines lack: only the members that the game's
// scripts and the example call, written from Unity's documented behaviour. It does the real
// vector math, smoothing and frames, so the game's own code runs outside the editor.
using System;
using System.Collections.Generic;
using System.Reflection;
using N = System.Numerics;

namespace UnityEngine
{
    public class SpaceAttribute : Attribute
    {
        public SpaceAttribute(float height) { }
    }

    public class Camera { }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
    }

    public struct Quaternion
    {
        private N.Quaternion q;

        // Unity's order: z, then x, then y; System.Numerics' yaw, pitch, roll is the same.
        public static Quaternion Euler(float x, float y, float z) =>
            new Quaternion { q = N.Quaternion.CreateFromYawPitchRoll(y * Mathf.Deg2Rad, x * Mathf.Deg2Rad, z * Mathf.Deg2Rad) };

        public static Vector3 operator *(Quaternion r, Vector3 v)
        {
            N.Vector3 t = N.Vector3.Transform(new N.Vector3(v.x, v.y, v.z), r.q);
            return new Vector3(t.X, t.Y, t.Z);
        }
    }

    public static class Mathf
    {
        public const float Deg2Rad = MathF.PI / 180f;

        public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0f, 1f);

        // Critically damped spring toward the target, the short way round 360 degrees.
        public static float SmoothDampAngle(float current, float target, ref float currentVelocity, float smoothTime)
        {
            target = current + ((target - current) % 360f + 540f) % 360f - 180f;
            float dt = Time.deltaTime, omega = 2f / Math.Max(0.0001f, smoothTime);
            float change = current - target, decay = MathF.Exp(-omega * dt);
            float slope = (currentVelocity + omega * change) * dt;
            float output = target + (change + slope) * decay;
            currentVelocity = (currentVelocity - omega * slope) * decay;
            // A spring that passes the target stops on it.
            if (change * (output - target) < 0f)
            {
                output = target;
                currentVelocity = 0f;
            }
            return output;
        }
    }

    public static class Random
    {
        private static readonly System.Random random = new System.Random();

        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public static class Application
    {
        // No scene file is loaded: the level's name is recorded.
        public static string loadedLevelName { get; private set; }

        public static void LoadLevel(string name) { loadedLevelName = name; }
    }

    public class Transform
    {
        private Vector3 angles;

        public Vector3 position;

        // Read back in [0, 360), as Unity does.
        public Vector3 eulerAngles
        {
            get => angles;
            set => angles = new Vector3(Wrap(value.x), Wrap(value.y), Wrap(value.z));
        }

        // Turns +z toward the point, with the world's up.
        public void LookAt(Vector3 point)
        {
            float dx = point.x - position.x, dy = point.y - position.y, dz = point.z - position.z;
            if (dx == 0f && dy == 0f && dz == 0f) return;
            eulerAngles = new Vector3(MathF.Atan2(-dy, MathF.Sqrt(dx * dx + dz * dz)) / Mathf.Deg2Rad, MathF.Atan2(dx, dz) / Mathf.Deg2Rad, 0f);
        }

        private static float Wrap(float angle) => (angle % 360f + 360f) % 360f;
    }

    public class GameObject
    {
        private readonly List<MonoBehaviour> components = new List<MonoBehaviour>();

        public string name;
        public readonly Transform transform = new Transform();
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name) { this.name = name; }

        public void SetActive(bool value) { activeSelf = value; }

        public T AddComponent<T>() where T : MonoBehaviour, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            Engine.behaviours.Add(component);
            Engine.Call(component, "Awake");
            return component;
        }

        // Calls the method of that name, private ones too, on each of the object's components.
        public void SendMessage(string methodName)
        {
            foreach (MonoBehaviour component in components)
                Engine.Call(component, methodName);
        }
    }

    public class MonoBehaviour
    {
        internal bool started;

        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
    }

    // Stand-in only: the engine's frame loop.
    public static class Engine
    {
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();

        // One frame: Start once on each new behaviour, then Update on each, the tweens, then LateUpdate.
        public static void RunFrame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            MonoBehaviour[] frame = behaviours.ToArray();
            foreach (MonoBehaviour behaviour in frame)
            {
                if (behaviour.started) continue;
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            foreach (MonoBehaviour behaviour in frame)
                Call(behaviour, "Update");
            LeanTween.Update();
            foreach (MonoBehaviour behaviour in frame)
                Call(behaviour, "LateUpdate");
        }

        internal static void Call(object target, string methodName) =>
            target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)?.Invoke(target, null);
    }
}

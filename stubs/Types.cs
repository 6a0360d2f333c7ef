// A stand-in for the Unity and Cinemachine types that src/Scripts uses, not the real ones:
// math, time, typed input, a top-down camera, and sound, animation and effects that print a line each.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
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

        public static Vector3 zero => new Vector3(0, 0, 0);
        public float this[int i] => i == 0 ? x : i == 1 ? y : z;
        public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
        public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;

        public void Normalize() => this = normalized;
        public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
        public static Vector3 ClampMagnitude(Vector3 vector, float maxLength) => vector.magnitude > maxLength ? vector.normalized * maxLength : vector;
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => a + b * -1;
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator /(Vector3 a, float d) => a * (1 / d);
    }

    // Holds only a turn about the vertical axis, in radians.
    public struct Quaternion
    {
        internal float yaw;
    }

    public static class Mathf
    {
        public const float Infinity = float.PositiveInfinity;
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
    }

    public static class Time
    {
        public static float time, deltaTime, timeScale = 1, fixedDeltaTime = 0.02f;
        internal static float real, fixedTime;
    }

    public enum KeyCode
    {
        Escape,
        Mouse0,
        LeftShift,
        Space
    }

    // Set by the host for each frame; keys are down in the frame they are set for only.
    public static class Input
    {
        public static Dictionary<string, float> axes = new Dictionary<string, float>();
        public static HashSet<KeyCode> down = new HashSet<KeyCode>();
        public static Vector3 mousePosition;

        public static float GetAxis(string axisName) => axes.GetValueOrDefault(axisName);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
    }

    // Looks straight down: a screen point (x, y) is the ray down from the camera's position plus (x, 0, y).
    public class Camera : Behaviour
    {
        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();

        public Ray ScreenPointToRay(Vector3 pos) => new Ray(transform.position + new Vector3(pos.x, 0, pos.y), new Vector3(0, -1, 0));
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public void SetTrigger(string name) => Console.WriteLine("[anim] " + name);
        public float GetFloat(string name) => floats.GetValueOrDefault(name);

        public void SetFloat(string name, float value, float dampTime, float deltaTime)
        {
            floats[name] = GetFloat(name) + (value - GetFloat(name)) * Math.Min(1, deltaTime / dampTime);
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1;
        public bool isPlaying;

        public void Play()
        {
            isPlaying = true;
            Console.WriteLine("[audio] " + clip.name);
        }

        public void Pause() => isPlaying = false;
        public void PlayOneShot(AudioClip clip) => PlayClipAtPoint(clip, transform.position);
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) => Console.WriteLine("[audio] " + clip.name);
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
    }

    public class ParticleSystem : Component
    {
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        public static void Quit() => Engine.quit = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    // A load takes place at the start of the next frame, once the current one has ended.
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) => Engine.pending = sceneBuildIndex;
        public static Scene GetActiveScene() => new Scene { buildIndex = Engine.active };
    }
}

namespace UnityEngine.VFX
{
    public class VisualEffect : Behaviour
    {
        public void Play() => Console.WriteLine("[vfx] " + gameObject.name);
    }
}

namespace Cinemachine
{
    public class CinemachineImpulseSource : UnityEngine.Behaviour
    {
        public void GenerateImpulse() => System.Console.WriteLine("[impulse] " + gameObject.name);
    }
}

// A stand-in for Unity's scenes and effects and Cinemachine's impulse, not the real ones.
using System;

namespace UnityEngine.SceneManagement
{
    public record struct Scene(int buildIndex);

    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) => Engine.pending = sceneBuildIndex;
        public static Scene GetActiveScene() => new(Engine.active);
    }
}

namespace UnityEngine.VFX
{
    public class VisualEffect : Behaviour
    {
        /// <summary>
        /// Prints only, where Unity plays the effect.
        /// </summary>
        public void Play() => Console.WriteLine("[vfx] " + gameObject.name);
    }
}

namespace Cinemachine
{
    public class CinemachineImpulseSource : UnityEngine.Behaviour
    {
        public void GenerateImpulse() => Console.WriteLine("[impulse] " + gameObject.name);
    }
}

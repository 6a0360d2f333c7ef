// A stand-in for Unity's scenes and effects and Cinemachine's impulse, not the real ones.
using System;
using UnityEngine;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    // The load takes place as the next frame begins.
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
    public class CinemachineImpulseSource : Behaviour
    {
        public void GenerateImpulse() => Console.WriteLine("[impulse] " + gameObject.name);
    }
}

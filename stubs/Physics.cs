// A stand-in for Unity's physics, not Unity itself: rigidbodies that move by velocity, axis-aligned trigger boxes and a raycast against them.
using System;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode
    {
        VelocityChange
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;

        public Vector3 position => transform.position;

        public void MovePosition(Vector3 position) => transform.position = position;

        public void AddForce(Vector3 force, ForceMode mode) => velocity += force;
    }

    public class Collider : Behaviour
    {
        public bool isTrigger;

        // Sends a trigger message to the collider's object and to the object of the nearest Rigidbody above it.
        internal void Tell(string message, Collider other)
        {
            var body = GetComponentInParent<Rigidbody>()?.gameObject;
            foreach (var o in new[] { gameObject, body }.Distinct().Where(o => o != null))
            {
                foreach (var b in o.comps.OfType<MonoBehaviour>().ToList())
                {
                    b.Send(message, other);
                }
            }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = new Vector3(1, 1, 1);

        internal bool Overlaps(BoxCollider other)
        {
            var d = transform.position - other.transform.position;
            return Enumerable.Range(0, 3).All(i => Math.Abs(d[i]) < (size[i] + other.size[i]) / 2);
        }
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
    }

    public struct LayerMask
    {
        public int value;

        public static int NameToLayer(string layerName) => Array.IndexOf(Engine.layers, layerName);
    }

    public static class Physics
    {
        // The nearest hit of the ray on the boxes of the layers in the mask.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, LayerMask layerMask)
        {
            hitInfo = default;
            bool found = false;
            foreach (var c in Engine.Colliders().Where(c => (layerMask.value >> c.gameObject.layer & 1) != 0))
            {
                float near = 0, far = maxDistance;
                for (int i = 0; i < 3; i++)
                {
                    float o = ray.origin[i], d = ray.direction[i], low = c.transform.position[i] - c.size[i] / 2, high = low + c.size[i];
                    if (d == 0)
                    {
                        far = o < low || o > high ? -1 : far;
                    }
                    else
                    {
                        near = Math.Max(near, Math.Min((low - o) / d, (high - o) / d));
                        far = Math.Min(far, Math.Max((low - o) / d, (high - o) / d));
                    }
                }
                if (near <= far)
                {
                    maxDistance = near;
                    found = true;
                    hitInfo.point = ray.origin + ray.direction * near;
                }
            }
            return found;
        }
    }
}

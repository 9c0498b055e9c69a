// Stand-in for UnityEngine's colliders, rigidbodies, collisions and 2D queries: components keep their state, no physics is simulated, 2D ray queries hit box colliders.
namespace UnityEngine
{
    public enum ForceMode
    {
        Force = 0,
        Impulse = 1,
        VelocityChange = 2,
        Acceleration = 5
    }

    public enum ForceMode2D
    {
        Force = 0,
        Impulse = 1
    }

    public struct LayerMask
    {
        private static readonly string[] builtinLayers = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };
        private static readonly System.Collections.Generic.List<string> projectLayers = new System.Collections.Generic.List<string>();

        private int m_Mask;

        public static implicit operator int(LayerMask mask)
        {
            return mask.m_Mask;
        }

        public static implicit operator LayerMask(int value)
        {
            return new LayerMask { m_Mask = value };
        }

        public static int NameToLayer(string layerName)
        {
            int builtin = System.Array.IndexOf(builtinLayers, layerName);
            if (builtin >= 0)
            {
                return builtin;
            }
            if (string.IsNullOrEmpty(layerName))
            {
                return -1;
            }
            int index = projectLayers.IndexOf(layerName);
            if (index < 0)
            {
                projectLayers.Add(layerName);
                index = projectLayers.Count - 1;
            }
            return 8 + index;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }

        public void WakeUp()
        {
        }

        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (mode == ForceMode.VelocityChange)
            {
                velocity += force;
            }
        }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }

        public float angularVelocity { get; set; }

        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            if (mode == ForceMode2D.Impulse)
            {
                velocity += force;
            }
        }

        public void AddTorque(float torque, ForceMode2D mode)
        {
            if (mode == ForceMode2D.Impulse)
            {
                angularVelocity += torque;
            }
        }
    }

    public class Collider : Component
    {
        public Rigidbody attachedRigidbody
        {
            get { return GetComponentInParent<Rigidbody>(); }
        }
    }

    public class Collider2D : Behaviour
    {
        internal virtual bool ContainsLocalPoint(Vector2 point)
        {
            return false;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        public Vector2 offset { get; set; }

        internal override bool ContainsLocalPoint(Vector2 point)
        {
            Vector2 local = point - offset;
            return System.Math.Abs(local.x) <= size.x / 2f && System.Math.Abs(local.y) <= size.y / 2f;
        }
    }

    public class Collision
    {
        public Collider collider { get; set; }

        public Rigidbody rigidbody
        {
            get { return collider == null ? null : collider.attachedRigidbody; }
        }
    }

    public class Collision2D
    {
        public Collider2D collider { get; set; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; set; }

        public Transform transform
        {
            get { return collider == null ? null : collider.transform; }
        }
    }

    public static class Physics2D
    {
        public static RaycastHit2D[] GetRayIntersectionAll(Ray ray, float distance, int layerMask)
        {
            var hits = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<float, Collider2D>>();
            foreach (Collider2D collider in Object.FindObjectsOfType<Collider2D>())
            {
                if (!collider.isActiveAndEnabled || (layerMask & (1 << collider.gameObject.layer)) == 0 || ray.direction.z == 0f)
                {
                    continue;
                }
                float along = (collider.transform.position.z - ray.origin.z) / ray.direction.z;
                if (along < 0f || along > distance)
                {
                    continue;
                }
                Vector3 local = collider.transform.InverseTransformPoint(ray.origin + ray.direction * along);
                if (collider.ContainsLocalPoint(new Vector2(local.x, local.y)))
                {
                    hits.Add(new System.Collections.Generic.KeyValuePair<float, Collider2D>(along, collider));
                }
            }
            hits.Sort((a, b) => a.Key.CompareTo(b.Key));
            return hits.ConvertAll(h => new RaycastHit2D { collider = h.Value }).ToArray();
        }

        public static bool IsTouching(Collider2D collider1, Collider2D collider2)
        {
            return false;
        }
    }
}

// Stand-in for UnityEngine's colliders, rigidbodies, collisions and 2D queries: components keep their state, no physics is simulated and queries hit nothing.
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
            return new RaycastHit2D[0];
        }

        public static bool IsTouching(Collider2D collider1, Collider2D collider2)
        {
            return false;
        }
    }
}

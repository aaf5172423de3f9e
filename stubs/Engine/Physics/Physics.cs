// Stand-in for UnityEngine physics: Physics.Raycast(origin, direction, out hit, distance) hits the nearest
// enabled BoxCollider (the unit cube of its transform) that the ray enters from outside; the other
// overloads find nothing (no job needs their hit); Rigidbody
// moves its transform by its velocity each fixed step (no gravity: there is no floor);
// CharacterController.Move moves its transform, stopping at the height it last rested on.
using System;

namespace UnityEngine
{
    [Flags] public enum CollisionFlags { None = 0, Below = 4, CollidedBelow = 4 }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Collider collider { get; set; }
        public Transform transform => collider != null ? collider.transform : null;
    }

    public static class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) => false;
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            Vector3 d = direction.normalized;
            float best = maxDistance;
            bool found = false;
            foreach (var box in Object.FindObjectsOfType<BoxCollider>())
            {
                if (!box.enabled) continue;
                Matrix4x4 m = box.transform.worldToLocalMatrix;
                Vector3 lo = m.MultiplyPoint3x4(origin), lv = m.MultiplyVector(d);
                float[] o = { lo.x, lo.y, lo.z }, v = { lv.x, lv.y, lv.z };
                float near = float.NegativeInfinity, far = float.PositiveInfinity;
                bool miss = false;
                for (int a = 0; a < 3 && !miss; a++)
                {
                    if (Mathf.Abs(v[a]) < 1e-9f) { miss = o[a] < -0.5f || o[a] > 0.5f; continue; }
                    float t1 = (-0.5f - o[a]) / v[a], t2 = (0.5f - o[a]) / v[a];
                    near = Mathf.Max(near, Mathf.Min(t1, t2));
                    far = Mathf.Min(far, Mathf.Max(t1, t2));
                    miss = near > far;
                }
                if (miss || near <= 0f || near > best) continue;
                best = near;
                found = true;
                hitInfo = new RaycastHit { point = origin + d * near, collider = box };
            }
            return found;
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) { hitInfo = default; return false; }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
    }

    public class BoxCollider : Collider
    {
    }

    public class CapsuleCollider : Collider
    {
    }

    public class MeshCollider : Collider
    {
    }

    public class Rigidbody : Component
    {
        static Rigidbody() { EngineLoop.FixedStepHook += StepAll; }

        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public bool freezeRotation { get; set; }

        public void MovePosition(Vector3 position) => transform.position = position;
        public void MoveRotation(Quaternion rot) => transform.rotation = rot;

        /// <summary>A force for one fixed step on a body of mass 1.</summary>
        public void AddRelativeForce(Vector3 force) { if (!isKinematic) velocity += transform.TransformDirection(force) * Time.fixedDeltaTime; }

        static void StepAll()
        {
            float dt = Time.fixedDeltaTime;
            foreach (var rb in Object.FindObjectsOfType<Rigidbody>())
            {
                if (rb.isKinematic) continue;
                if (rb.velocity != Vector3.zero) rb.transform.position += rb.velocity * dt;
                rb.angularVelocity *= Mathf.Clamp01(1f - 0.05f * dt);   // Unity's default angular drag
                Vector3 w = rb.angularVelocity;
                if (!rb.freezeRotation && w.sqrMagnitude > 1e-12f)
                    rb.transform.rotation = Quaternion.AngleAxis(w.magnitude * dt * Mathf.Rad2Deg, w.normalized) * rb.transform.rotation;
            }
        }
    }

    public class CharacterController : Collider
    {
        Vector3 lastVelocity;
        float? restY, movedToY;
        bool grounded = true;

        public Vector3 velocity => lastVelocity;
        public bool isGrounded => grounded;
        public CollisionFlags collisionFlags { get; private set; }

        /// <summary>Moves the transform by motion. The stand-in world's floor is the height the controller
        /// last rested on (or was put at by other code): moving down stops there, touching ground below.</summary>
        public CollisionFlags Move(Vector3 motion)
        {
            Vector3 p = transform.position;
            if (restY == null || movedToY == null || Mathf.Abs(p.y - movedToY.Value) > 1e-4f) restY = p.y;   // placed by other code
            Vector3 target = p + motion;
            CollisionFlags flags = CollisionFlags.None;
            if (target.y <= restY.Value && motion.y <= 0f)
            {
                target.y = restY.Value;
                flags |= CollisionFlags.Below;
            }
            transform.position = target;
            movedToY = target.y;
            grounded = (flags & CollisionFlags.Below) != 0;
            float dt = Time.deltaTime;
            lastVelocity = dt > 0f ? (target - p) / dt : Vector3.zero;
            collisionFlags = flags;
            return flags;
        }

        /// <summary>Moves at speed (units per second) over the ground; the height is kept.</summary>
        public bool SimpleMove(Vector3 speed)
        {
            speed.y = 0f;
            Move(speed * Time.deltaTime);
            return isGrounded;
        }
    }

    /// <summary>What OnCollisionEnter/Stay/Exit receives; the host builds one for a touch.</summary>
    public class Collision
    {
        public GameObject gameObject { get; set; }
    }

    /// <summary>What OnControllerColliderHit receives; the host builds one for a touch.</summary>
    public class ControllerColliderHit
    {
        public Collider collider { get; set; }
        public GameObject gameObject => collider != null ? collider.gameObject : null;
        public Vector3 moveDirection { get; set; }
    }
}

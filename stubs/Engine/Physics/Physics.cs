// Stand-in for UnityEngine physics: solid (non-trigger) BoxColliders are the only shapes, as boxes
// aligned to the world axes, except those on the "UI" layer, which belong to the UI camera; Physics.Raycast hits them (not those the ray starts inside);
// Rigidbody moves its transform by its velocity each fixed step (no gravity);
// CharacterController.Move moves its transform, stopping on the top of a box below it (or on a
// terrain), or where there is none, at the height it last rested on.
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
        const int DefaultRaycastLayers = ~(1 << 2);   // all but "Ignore Raycast"

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) => Raycast(origin, direction, out _, maxDistance, DefaultRaycastLayers);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) => Raycast(origin, direction, out hitInfo, maxDistance, DefaultRaycastLayers);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            direction = direction.normalized;
            float best = maxDistance;
            bool hit = false;
            foreach (var box in Object.FindObjectsOfType<BoxCollider>())
            {
                if (!Solid(box) || (layerMask & (1 << box.gameObject.layer)) == 0) continue;
                Box(box, out var min, out var max);
                if (Inside(origin, min, max) || !Enter(origin, direction, min, max, out float d) || d > best) continue;
                if (d == 0f && !Inside(origin + direction * 1e-3f, min, max)) continue;   // on the surface, heading out
                best = d;
                hit = true;
                hitInfo = new RaycastHit { point = origin + direction * d, collider = box };
            }
            return hit;
        }

        static bool Solid(BoxCollider box) => box.enabled && !box.isTrigger && box.gameObject.layer != UILayer;
        const int UILayer = 5;

        /// <summary>The world-axis box around a BoxCollider (a unit cube on its transform).</summary>
        internal static void Box(BoxCollider box, out Vector3 min, out Vector3 max)
        {
            var t = box.transform;
            min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            max = -min;
            for (int i = 0; i < 8; i++)
            {
                var c = t.TransformPoint(new Vector3((i & 1) - 0.5f, ((i >> 1) & 1) - 0.5f, ((i >> 2) & 1) - 0.5f));
                min = Vector3.Min(min, c);
                max = Vector3.Max(max, c);
            }
        }

        static bool Inside(Vector3 p, Vector3 min, Vector3 max) =>
            p.x > min.x && p.x < max.x && p.y > min.y && p.y < max.y && p.z > min.z && p.z < max.z;

        /// <summary>Distance along the ray to where it enters the box (slab test).</summary>
        static bool Enter(Vector3 origin, Vector3 dir, Vector3 lo, Vector3 hi, out float dist)
        {
            float[] o = { origin.x, origin.y, origin.z }, d = { dir.x, dir.y, dir.z }, min = { lo.x, lo.y, lo.z }, max = { hi.x, hi.y, hi.z };
            float near = 0f, far = float.MaxValue;
            dist = 0f;
            for (int a = 0; a < 3; a++)
            {
                if (Mathf.Abs(d[a]) < 1e-8f)
                {
                    if (o[a] < min[a] || o[a] > max[a]) return false;
                    continue;
                }
                float t1 = (min[a] - o[a]) / d[a], t2 = (max[a] - o[a]) / d[a];
                if (t1 > t2) { float x = t1; t1 = t2; t2 = x; }
                near = Mathf.Max(near, t1);
                far = Mathf.Min(far, t2);
                if (near > far) return false;
            }
            dist = near;
            return true;
        }

        /// <summary>The highest ground under (x, z) no higher than <paramref name="top"/>: the top of a
        /// solid box or the surface of an enabled terrain; null where there is none.</summary>
        internal static float? GroundUnder(Vector3 p, float top)
        {
            float? ground = null;
            foreach (var box in Object.FindObjectsOfType<BoxCollider>())
            {
                if (!Solid(box)) continue;
                Box(box, out var min, out var max);
                if (p.x < min.x || p.x > max.x || p.z < min.z || p.z > max.z || max.y > top) continue;
                if (ground == null || max.y > ground) ground = max.y;
            }
            foreach (var terrain in Terrain.activeTerrains)
            {
                Vector3 at = terrain.GetPosition(), size = terrain.terrainData.size;
                if (p.x < at.x || p.x > at.x + size.x || p.z < at.z || p.z > at.z + size.z) continue;
                float y = at.y + terrain.SampleHeight(p);
                if (y <= top && (ground == null || y > ground)) ground = y;
            }
            return ground;
        }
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

        public float stepOffset { get; set; } = 0.3f;

        /// <summary>Moves the transform by motion. The floor is the ground under the controller (a box top
        /// or terrain no higher than a step above it); where there is none, the height it last rested on
        /// (or was put at by other code). Moving down stops on the floor, touching ground below.</summary>
        public CollisionFlags Move(Vector3 motion)
        {
            Vector3 p = transform.position;
            if (restY == null || movedToY == null || Mathf.Abs(p.y - movedToY.Value) > 1e-4f) restY = p.y;   // placed by other code
            Vector3 target = p + motion;
            float floor = Physics.GroundUnder(target, p.y + stepOffset) ?? restY.Value;
            CollisionFlags flags = CollisionFlags.None;
            if (target.y <= floor && motion.y <= 0f)
            {
                target.y = floor;
                restY = floor;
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

// Stand-in for the Unity engine: physics with axis-aligned boxes in world space. Colliders,
// rigidbodies without gravity, the character controller standing on what is beneath it, rays,
// sphere overlaps, trigger and collision messages, and a navigation agent that walks straight.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                    if (t.GetComponent<Rigidbody>() != null) return t.GetComponent<Rigidbody>();
                return null;
            }
        }

        internal virtual Vector3 LocalSize { get { return Vector3.one; } }

        internal Vector3 Min { get { return Center - Extents; } }

        internal Vector3 Max { get { return Center + Extents; } }

        internal Vector3 Center { get { return transform.position; } }

        internal Vector3 Extents
        {
            get
            {
                Vector3 s = Vector3.Scale(transform.lossyScale, LocalSize) / 2;
                return new Vector3(System.Math.Abs(s.x), System.Math.Abs(s.y), System.Math.Abs(s.z));
            }
        }

        internal bool Live { get { return enabled && !destroyed && gameObject.activeInHierarchy && !gameObject.isPrefab; } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;

        internal override Vector3 LocalSize { get { return size; } }
    }

    public class CapsuleCollider : Collider
    {
        public float radius = 0.5f;
        public float height = 2;

        internal override Vector3 LocalSize { get { return new Vector3(radius * 2, System.Math.Max(height, radius * 2), radius * 2); } }
    }

    public class CharacterController : Collider
    {
        public float radius = 0.5f;
        public float height = 2;
        public bool isGrounded;

        internal override Vector3 LocalSize { get { return new Vector3(radius * 2, height, radius * 2); } }

        /// <summary>Moves by motion; coming down onto the top of a solid collider, it stands on it.</summary>
        public void Move(Vector3 motion)
        {
            float bottom = Min.y;
            transform.position = transform.position + motion;
            isGrounded = false;
            foreach (Collider c in Physics.All().Where(c => c != this && !c.isTrigger && c.transform.root != transform.root))
            {
                Vector3 min = Min, max = Max, cMin = c.Min, cMax = c.Max;
                bool above = min.x < cMax.x && max.x > cMin.x && min.z < cMax.z && max.z > cMin.z;
                if (above && bottom >= cMax.y - 0.01f && min.y <= cMax.y + 0.01f)
                {
                    transform.position = transform.position + new Vector3(0, cMax.y - min.y, 0);
                    isGrounded = true;
                }
            }
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1;
        public float drag;
        public float angularDrag = 0.05f;
        public bool isKinematic;

        /// <summary>
        /// The velocity changes at once here, even on a kinematic body, while Unity applies the
        /// force in the next physics step and ignores it on kinematic bodies.
        /// </summary>
        public void AddForce(Vector3 force) { velocity = velocity + force / mass * Time.fixedDeltaTime; }
    }

    public class Collision
    {
        public Collider collider;

        public GameObject gameObject { get { return collider.gameObject; } }
    }

    public static class Physics
    {
        internal static IEnumerable<Collider> All()
        {
            return World.Live().SelectMany(g => g.components.OfType<Collider>()).Where(c => c.Live).ToList();
        }

        /// <summary>The nearest live collider in the mask that the ray enters within maxDistance.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            float best = maxDistance;
            foreach (Collider c in All().Where(c => (layerMask & 1 << c.gameObject.layer) != 0))
            {
                Vector3 min = c.Min, max = c.Max;
                float near = float.NegativeInfinity, far = float.PositiveInfinity;
                int axis = -1;
                bool miss = false;
                for (int i = 0; i < 3 && !miss; i++)
                {
                    float o = Get(ray.origin, i), d = Get(ray.direction, i), lo = Get(min, i), hi = Get(max, i);
                    if (System.Math.Abs(d) < 1e-8f)
                    {
                        miss = o < lo || o > hi;
                        continue;
                    }
                    float t1 = (lo - o) / d, t2 = (hi - o) / d;
                    if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
                    if (t1 > near) { near = t1; axis = i; }
                    if (t2 < far) far = t2;
                }
                // A ray that starts inside a collider does not hit it, as in Unity.
                if (miss || near > far || near < 0 || near > best) continue;
                best = near;
                Vector3 normal = Vector3.zero;
                float sign = Get(ray.direction, axis) > 0 ? -1 : 1;
                if (axis == 0) normal.x = sign; else if (axis == 1) normal.y = sign; else normal.z = sign;
                hitInfo = new RaycastHit { collider = c, point = ray.origin + ray.direction * near, normal = normal };
            }
            return hitInfo.collider != null;
        }

        static float Get(Vector3 v, int axis) { return axis == 0 ? v.x : axis == 1 ? v.y : v.z; }

        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            return OverlapSphere(position, radius, ~0, QueryTriggerInteraction.UseGlobal);
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            return All().Where(c => (layerMask & 1 << c.gameObject.layer) != 0
                && !(c.isTrigger && queryTriggerInteraction == QueryTriggerInteraction.Ignore)).Where(c =>
            {
                Vector3 min = c.Min, max = c.Max;
                Vector3 nearest = new Vector3(Mathf.Clamp(position.x, min.x, max.x), Mathf.Clamp(position.y, min.y, max.y), Mathf.Clamp(position.z, min.z, max.z));
                return Vector3.Distance(nearest, position) <= radius;
            }).ToArray();
        }

        /// <summary>One physics step: bodies move by their velocity, then new overlaps send messages.</summary>
        internal static void Step(float dt)
        {
            foreach (Rigidbody body in World.Live().SelectMany(g => g.components.OfType<Rigidbody>()).Where(b => !b.isKinematic && !b.destroyed))
            {
                body.transform.position = body.transform.position + body.velocity * dt;
                body.velocity = body.velocity * Mathf.Clamp01(1 - body.drag * dt);
            }
            List<Collider> colliders = All().ToList();
            Vector3[] min = colliders.Select(c => c.Min).ToArray(), max = colliders.Select(c => c.Max).ToArray();
            Transform[] roots = colliders.Select(c => c.transform.root).ToArray();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    if (roots[i] == roots[j] || min[i].x >= max[j].x || max[i].x <= min[j].x || min[i].y >= max[j].y
                        || max[i].y <= min[j].y || min[i].z >= max[j].z || max[i].z <= min[j].z) continue;
                    Collider a = colliders[i], b = colliders[j];
                    now.Add((a, b));
                    // Only the first step of an overlap sends a message, and no OnTriggerExit,
                    // OnTriggerStay, OnCollisionExit or OnCollisionStay is ever sent, unlike
                    // Unity.
                    if (!World.overlaps.Contains((a, b))) Touch(a, b);
                }
            World.overlaps.Clear();
            World.overlaps.UnionWith(now);
        }

        static bool Moves(Collider c) { return c.attachedRigidbody != null || c is CharacterController; }

        static void Touch(Collider a, Collider b)
        {
            if (a.isTrigger || b.isTrigger)
            {
                if (!Moves(a) && !Moves(b)) return;
                World.Broadcast(a.gameObject, "OnTriggerEnter", b);
                World.Broadcast(b.gameObject, "OnTriggerEnter", a);
                return;
            }
            Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
            if (!(ra != null && !ra.isKinematic) && !(rb != null && !rb.isKinematic)) return;
            World.Broadcast(a.gameObject, "OnCollisionEnter", new Collision { collider = b });
            World.Broadcast(b.gameObject, "OnCollisionEnter", new Collision { collider = a });
        }
    }

    public class NavMeshAgent : Behaviour
    {
        Vector3 target;
        public float speed = 3.5f;
        public float stoppingDistance;
        public bool hasPath;

        public Vector3 destination
        {
            get { return target; }
            set { target = value; hasPath = true; }
        }

        public float remainingDistance { get { return hasPath ? Vector3.Distance(transform.position, target) : 0; } }

        /// <summary>Each enabled agent walks straight toward its destination, stopping at stoppingDistance.</summary>
        internal static void Step(float dt)
        {
            foreach (NavMeshAgent agent in World.Live().SelectMany(g => g.components.OfType<NavMeshAgent>()).ToList())
            {
                if (!agent.enabled || agent.destroyed || !agent.hasPath) continue;
                Vector3 to = agent.target - agent.transform.position;
                // The agent moves only across x and z here and its height never changes, while a
                // Unity agent follows the height of the navigation mesh.
                to.y = 0;
                float left = to.magnitude - agent.stoppingDistance;
                if (left <= 0) continue;
                // It stops a hair inside stoppingDistance, so that remainingDistance <= stoppingDistance
                // holds once it has arrived.
                agent.transform.position = agent.transform.position + to.normalized * System.Math.Min(left + 1e-4f, agent.speed * dt);
            }
        }
    }
}

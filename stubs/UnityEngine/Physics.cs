// Stand-in for the engine's physics, simple and without a solver: colliders are spheres and
// axis-aligned boxes; raycasts, linecasts, sphere casts and overlap tests with layer masks;
// Rigidbody velocity, gravity and forces integrated each fixed step and pushed out of solid
// colliders; trigger and collision messages when two colliders begin, stay in and end an overlap;
// CharacterController.Move stopped by solid colliders.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force = 0,
        Impulse = 1,
        VelocityChange = 2,
        Acceleration = 5
    }

    [Flags]
    public enum CollisionFlags
    {
        None = 0,
        Sides = 1,
        Above = 2,
        Below = 4
    }

    public enum RigidbodyInterpolation
    {
        None,
        Interpolate,
        Extrapolate
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;

        public Rigidbody rigidbody
        {
            get { return collider != null ? collider.attachedRigidbody : null; }
        }

        public Transform transform
        {
            get { return rigidbody != null ? rigidbody.transform : collider != null ? collider.transform : null; }
        }
    }

    public struct ContactPoint
    {
        public Vector3 point;
        public Vector3 normal;
        public Collider thisCollider;
        public Collider otherCollider;
    }

    public class Collision
    {
        public Collider collider;
        public Vector3 relativeVelocity;
        public ContactPoint[] contacts;

        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
        public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
    }

    public class PhysicMaterial : Object
    {
        public float bounciness;
        public float dynamicFriction;
        public float staticFriction;
    }

    public class Collider : Component
    {
        bool enabled_ = true;
        public bool isTrigger;
        /// <summary>
        /// The material and sharedMaterial fields are never read in this stub, so bounciness and
        /// friction have no effect. Unity applies them at contacts.
        /// </summary>
        public PhysicMaterial material;
        public PhysicMaterial sharedMaterial;

        public bool enabled
        {
            get { return enabled_; }
            set { enabled_ = value; }
        }

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody rb = t.GetComponent<Rigidbody>();
                    if (rb != null)
                    {
                        return rb;
                    }
                }
                return null;
            }
        }

        // The world-space box around the collider.
        public virtual Bounds bounds
        {
            get { return new Bounds(transform.position, transform.lossyScale); }
        }

        // True for a sphere collider, with its world centre and radius.
        internal virtual bool Sphere(out Vector3 center, out float radius)
        {
            center = Vector3.zero;
            radius = 0f;
            return false;
        }

        internal bool Queryable
        {
            get { return enabled_ && Live; }
        }

        /// <summary>
        /// Each box-like collider is tested as this axis-aligned box around its rotated shape, so a
        /// rotated collider blocks a larger region than in Unity, which tests the oriented box.
        /// </summary>
        protected Bounds BoxBounds(Vector3 center, Vector3 size)
        {
            Vector3 e = Vector3.Scale(size, transform.lossyScale) * 0.5f;
            Quaternion q = transform.rotation;
            Vector3 ax = q * new Vector3(e.x, 0f, 0f);
            Vector3 ay = q * new Vector3(0f, e.y, 0f);
            Vector3 az = q * new Vector3(0f, 0f, e.z);
            Vector3 extents = new Vector3(
                Mathf.Abs(ax.x) + Mathf.Abs(ay.x) + Mathf.Abs(az.x),
                Mathf.Abs(ax.y) + Mathf.Abs(ay.y) + Mathf.Abs(az.y),
                Mathf.Abs(ax.z) + Mathf.Abs(ay.z) + Mathf.Abs(az.z));
            return new Bounds(transform.TransformPoint(center), extents * 2f);
        }

        public Vector3 ClosestPointOnBounds(Vector3 position)
        {
            return bounds.ClosestPoint(position);
        }

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
        {
            return Physics.Cast(this, ray, 0f, distance, out hitInfo);
        }

        // The distance along the ray (of unit direction) to the shape grown by radius; no hit
        // when the ray starts inside it.
        internal bool Intersect(Ray ray, float grow, out float distance, out Vector3 normal)
        {
            Vector3 c;
            float r;
            normal = Vector3.zero;
            if (Sphere(out c, out r))
            {
                r += grow;
                Vector3 oc = ray.origin - c;
                float b = Vector3.Dot(oc, ray.direction);
                float q = oc.sqrMagnitude - r * r;
                distance = 0f;
                if (q <= 0f)
                {
                    return false;
                }
                float disc = b * b - q;
                if (disc < 0f || b > 0f)
                {
                    return false;
                }
                distance = -b - Mathf.Sqrt(disc);
                normal = (ray.GetPoint(distance) - c).normalized;
                return true;
            }
            // The box is grown by the cast radius on each axis, so a sphere cast meets square
            // corners where Unity's swept sphere would find rounded ones.
            Bounds box = bounds;
            box.Expand(grow * 2f);
            if (box.Contains(ray.origin) || !box.IntersectRay(ray, out distance))
            {
                distance = 0f;
                return false;
            }
            Vector3 p = ray.GetPoint(distance) - box.center;
            Vector3 e = box.extents;
            float best = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                float gap = e[i] - Mathf.Abs(p[i]);
                if (gap < best)
                {
                    best = gap;
                    normal = Vector3.zero;
                    normal[i] = Mathf.Sign(p[i]);
                }
            }
            return true;
        }

        internal bool Overlaps(Vector3 center, float radius)
        {
            Vector3 c;
            float r;
            if (Sphere(out c, out r))
            {
                return (c - center).sqrMagnitude < (r + radius) * (r + radius);
            }
            return bounds.SqrDistance(center) < radius * radius;
        }

        internal bool Overlaps(Collider other)
        {
            Vector3 c;
            float r;
            if (Sphere(out c, out r))
            {
                return other.Overlaps(c, r);
            }
            if (other.Sphere(out c, out r))
            {
                return Overlaps(c, r);
            }
            Bounds a = bounds;
            Bounds b = other.bounds;
            return a.min.x < b.max.x && a.max.x > b.min.x && a.min.y < b.max.y && a.max.y > b.min.y && a.min.z < b.max.z && a.max.z > b.min.z;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        public override Bounds bounds
        {
            get { return BoxBounds(center, size); }
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;

        internal override bool Sphere(out Vector3 c, out float r)
        {
            Vector3 s = transform.lossyScale;
            c = transform.TransformPoint(center);
            r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
            return true;
        }

        public override Bounds bounds
        {
            get
            {
                Vector3 c;
                float r;
                Sphere(out c, out r);
                return new Bounds(c, Vector3.one * r * 2f);
            }
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        public float height = 2f;
        public int direction = 1;

        /// <summary>
        /// The capsule is tested as a box in this stub, while Unity tests the rounded capsule
        /// shape.
        /// </summary>
        public override Bounds bounds
        {
            get
            {
                Vector3 size = Vector3.one * radius * 2f;
                size[direction] = Mathf.Max(height, radius * 2f);
                return BoxBounds(center, size);
            }
        }
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;
        public bool convex;

        /// <summary>
        /// Only the box around the mesh bounds takes part here, unlike Unity, which collides
        /// against the mesh triangles or their convex hull.
        /// </summary>
        public override Bounds bounds
        {
            get
            {
                Bounds local = sharedMesh != null ? sharedMesh.bounds : new Bounds(Vector3.zero, Vector3.one);
                return BoxBounds(local.center, local.size);
            }
        }
    }

    public class CharacterController : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        public float height = 2f;
        /// <summary>
        /// slopeLimit and detectCollisions are never read in this stub. In Unity, slopeLimit limits
        /// walkable slopes during Move, and detectCollisions decides whether other bodies collide
        /// with the controller.
        /// </summary>
        public float slopeLimit = 45f;
        public float stepOffset = 0.3f;
        public bool detectCollisions = true;

        public bool isGrounded { get; private set; }
        public Vector3 velocity { get; private set; }
        public CollisionFlags collisionFlags { get; private set; }

        public override Bounds bounds
        {
            get { return BoxBounds(center, new Vector3(radius * 2f, Mathf.Max(height, radius * 2f), radius * 2f)); }
        }

        // Moves one axis at a time; a move that would end inside a solid collider is taken back.
        public CollisionFlags Move(Vector3 motion)
        {
            CollisionFlags flags = CollisionFlags.None;
            Vector3 start = transform.position;
            for (int axis = 0; axis < 3; axis++)
            {
                int i = axis == 0 ? 1 : axis == 1 ? 0 : 2;
                if (motion[i] == 0f)
                {
                    continue;
                }
                Vector3 before = transform.position;
                Vector3 step = Vector3.zero;
                step[i] = motion[i];
                transform.position = before + step;
                if (Physics.Blocked(this))
                {
                    // The blocked step is undone whole, so the controller stops short of the
                    // obstacle. Unity's Move carries it up to contact and slides it along the
                    // surface.
                    transform.position = before;
                    if (i == 1)
                    {
                        flags |= motion.y < 0f ? CollisionFlags.Below : CollisionFlags.Above;
                    }
                    else if (stepOffset > 0f && !Step(before, step))
                    {
                        flags |= CollisionFlags.Sides;
                    }
                }
            }
            collisionFlags = flags;
            isGrounded = (flags & CollisionFlags.Below) != 0;
            float dt = Time.deltaTime;
            velocity = dt > 0f ? (transform.position - start) / dt : Vector3.zero;
            return flags;
        }

        // Climbs a ledge no higher than stepOffset.
        bool Step(Vector3 before, Vector3 step)
        {
            transform.position = before + Vector3.up * stepOffset + step;
            if (Physics.Blocked(this))
            {
                transform.position = before;
                return false;
            }
            return true;
        }

        public bool SimpleMove(Vector3 speed)
        {
            Vector3 fall = velocity.y < 0f && !isGrounded ? new Vector3(0f, velocity.y, 0f) : Vector3.zero;
            fall += Physics.gravity * Time.deltaTime;
            Move((new Vector3(speed.x, 0f, speed.z) + fall) * Time.deltaTime);
            return isGrounded;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float mass = 1f;
        public float drag;
        public float angularDrag = 0.05f;
        public bool useGravity = true;
        public bool isKinematic;
        public bool freezeRotation;
        /// <summary>
        /// detectCollisions and interpolation are not read anywhere in this stub. In Unity, setting
        /// detectCollisions to false turns off the body's collisions.
        /// </summary>
        public bool detectCollisions = true;
        public RigidbodyInterpolation interpolation;

        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        public Quaternion rotation
        {
            get { return transform.rotation; }
            set { transform.rotation = value; }
        }

        /// <summary>
        /// The transform is set at once here, unlike Unity, which moves the body during the next
        /// physics step.
        /// </summary>
        public void MovePosition(Vector3 position)
        {
            transform.position = position;
        }

        public void MoveRotation(Quaternion rotation)
        {
            transform.rotation = rotation;
        }

        static Vector3 Change(Vector3 force, ForceMode mode, float mass)
        {
            switch (mode)
            {
                case ForceMode.Impulse: return force / mass;
                case ForceMode.VelocityChange: return force;
                case ForceMode.Acceleration: return force * Time.fixedDeltaTime;
                default: return force / mass * Time.fixedDeltaTime;
            }
        }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (!isKinematic)
            {
                velocity += Change(force, mode, mass);
            }
        }

        public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force)
        {
            AddForce(new Vector3(x, y, z), mode);
        }

        public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            AddForce(transform.TransformDirection(force), mode);
        }

        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            if (!isKinematic && !freezeRotation)
            {
                // Torque is divided by mass here, unlike Unity, which uses the body's inertia
                // tensor.
                angularVelocity += Change(torque, mode, mass);
            }
        }

        public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            AddTorque(transform.TransformDirection(torque), mode);
        }

        // Pushes the body away from the point, weaker with distance, none past the radius.
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
        {
            Vector3 from = explosionPosition - Vector3.up * upwardsModifier;
            Vector3 d = transform.position - from;
            float dist = d.magnitude;
            if (explosionRadius > 0f && dist > explosionRadius)
            {
                return;
            }
            float falloff = explosionRadius > 0f ? 1f - dist / explosionRadius : 1f;
            Vector3 dir = dist > 1e-5f ? d / dist : Vector3.up;
            AddForce(dir * explosionForce * falloff, mode);
        }

        public void Sleep()
        {
            // Sleep only zeroes the velocities, so gravity acts again on the next step, and WakeUp
            // does nothing. In Unity a sleeping body stays still until it is woken.
            velocity = Vector3.zero;
            angularVelocity = Vector3.zero;
        }

        public void WakeUp()
        {
        }

        internal void Integrate(float dt)
        {
            if (isKinematic)
            {
                return;
            }
            if (useGravity)
            {
                velocity += Physics.gravity * dt;
            }
            velocity *= Mathf.Clamp01(1f - drag * dt);
            Vector3 move = velocity * dt;
            RaycastHit hit;
            float length = move.magnitude;
            if (length > 1e-6f && Physics.SolidRay(this, new Ray(transform.position, move), length, out hit))
            {
                // The body stops 0.01 short of the hit and keeps its velocity, with no bounce or
                // solver response as in Unity; only a later push-out changes the velocity.
                move = move / length * Mathf.Max(0f, hit.distance - 0.01f);
            }
            transform.position += move;
            if (!freezeRotation && angularVelocity.sqrMagnitude > 1e-10f)
            {
                transform.rotation = Quaternion.AngleAxis(angularVelocity.magnitude * dt * Mathf.Rad2Deg, angularVelocity) * transform.rotation;
                angularVelocity *= Mathf.Clamp01(1f - angularDrag * dt);
            }
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public const int AllLayers = -1;
        public const int IgnoreRaycastLayer = 1 << 2;

        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        static readonly HashSet<long> ignoredPairs = new HashSet<long>();
        static readonly int[] layerCollisions = Enumerable.Repeat(-1, 32).ToArray();
        static Dictionary<long, KeyValuePair<Collider, Collider>> contacts = new Dictionary<long, KeyValuePair<Collider, Collider>>();
        static readonly Dictionary<long, KeyValuePair<Collider, Collider>> touched = new Dictionary<long, KeyValuePair<Collider, Collider>>();

        static long Key(Collider a, Collider b)
        {
            long x = a.GetInstanceID();
            long y = b.GetInstanceID();
            return x < y ? (x << 32) | y : (y << 32) | x;
        }

        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
        {
            if (ignore)
            {
                ignoredPairs.Add(Key(collider1, collider2));
            }
            else
            {
                ignoredPairs.Remove(Key(collider1, collider2));
            }
        }

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (ignore)
            {
                layerCollisions[layer1] &= ~(1 << layer2);
                layerCollisions[layer2] &= ~(1 << layer1);
            }
            else
            {
                layerCollisions[layer1] |= 1 << layer2;
                layerCollisions[layer2] |= 1 << layer1;
            }
        }

        static bool Collides(Collider a, Collider b)
        {
            if (a == b || !b.Queryable || ignoredPairs.Contains(Key(a, b)) || (layerCollisions[a.gameObject.layer] & (1 << b.gameObject.layer)) == 0)
            {
                return false;
            }
            Rigidbody ra = a.attachedRigidbody;
            return ra == null || ra != b.attachedRigidbody;
        }

        static IEnumerable<Collider> Query(int layerMask)
        {
            return Engine.Colliders().Where(c => c.Queryable && (layerMask & (1 << c.gameObject.layer)) != 0);
        }

        internal static bool Cast(Collider c, Ray ray, float radius, float maxDistance, out RaycastHit hit)
        {
            float d;
            Vector3 n;
            hit = new RaycastHit();
            if (!c.Intersect(ray, radius, out d, out n) || d > maxDistance)
            {
                return false;
            }
            hit.collider = c;
            hit.distance = d;
            hit.normal = n;
            hit.point = ray.GetPoint(d) - n * radius;
            return true;
        }

        static bool Nearest(IEnumerable<Collider> colliders, Ray ray, float radius, float maxDistance, out RaycastHit hit)
        {
            hit = new RaycastHit();
            bool found = false;
            foreach (Collider c in colliders)
            {
                RaycastHit h;
                if (Cast(c, ray, radius, maxDistance, out h) && (!found || h.distance < hit.distance))
                {
                    hit = h;
                    found = true;
                }
            }
            return found;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Nearest(Query(layerMask), ray, 0f, distance, out hitInfo);
        }

        public static bool Raycast(Ray ray, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit hit;
            return Raycast(ray, out hit, distance, layerMask);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, distance, layerMask);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit hit;
            return Raycast(new Ray(origin, direction), out hit, distance, layerMask);
        }

        public static RaycastHit[] RaycastAll(Ray ray, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (Collider c in Query(layerMask))
            {
                RaycastHit h;
                if (Cast(c, ray, 0f, distance, out h))
                {
                    hits.Add(h);
                }
            }
            return hits.ToArray();
        }

        public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit hit;
            return Linecast(start, end, out hit, layerMask);
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers)
        {
            Vector3 d = end - start;
            hitInfo = new RaycastHit();
            return d.sqrMagnitude > 0f && Raycast(new Ray(start, d), out hitInfo, d.magnitude, layerMask);
        }

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return SphereCast(new Ray(origin, direction), radius, out hitInfo, distance, layerMask);
        }

        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = new RaycastHit();
            return ray.direction != Vector3.zero && Nearest(Query(layerMask), ray, radius, distance, out hitInfo);
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
        {
            return Query(layerMask).Where(c => c.Overlaps(position, radius)).ToArray();
        }

        public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers)
        {
            return OverlapSphere(position, radius, layerMask).Length > 0;
        }

        // True when the collider overlaps a solid collider it collides with.
        internal static bool Blocked(Collider self)
        {
            return Engine.Colliders().Any(o => !o.isTrigger && !self.isTrigger && Collides(self, o) && self.Overlaps(o));
        }

        internal static bool SolidRay(Rigidbody body, Ray ray, float length, out RaycastHit hit)
        {
            Collider[] own = body.GetComponentsInChildren<Collider>();
            hit = new RaycastHit();
            IEnumerable<Collider> solid = Engine.Colliders().Where(c => c.Queryable && !c.isTrigger && own.All(o => !o.isTrigger && Collides(o, c)));
            return own.Length > 0 && Nearest(solid, ray, 0f, length, out hit);
        }

        // One fixed step: moves the rigidbodies, pushes them out of solid colliders and sends the
        // trigger and collision messages.
        internal static void Simulate(float dt)
        {
            touched.Clear();
            List<Collider> all = Engine.Colliders().Where(c => c.Queryable).ToList();
            foreach (Rigidbody rb in all.Select(c => c.attachedRigidbody).Where(r => r != null && r.Live).Distinct().ToList())
            {
                rb.Integrate(dt);
                if (!rb.isKinematic)
                {
                    foreach (Collider own in rb.GetComponentsInChildren<Collider>().Where(c => c.Queryable && !c.isTrigger))
                    {
                        PushOut(rb, own, all);
                    }
                }
            }
            Dictionary<long, KeyValuePair<Collider, Collider>> now = new Dictionary<long, KeyValuePair<Collider, Collider>>(touched);
            foreach (Collider a in all.Where(c => c.attachedRigidbody != null || c is CharacterController))
            {
                foreach (Collider b in all)
                {
                    if (Collides(a, b) && a.Overlaps(b))
                    {
                        now[Key(a, b)] = new KeyValuePair<Collider, Collider>(a, b);
                    }
                }
            }
            Dictionary<long, KeyValuePair<Collider, Collider>> before = contacts;
            contacts = now;
            foreach (KeyValuePair<long, KeyValuePair<Collider, Collider>> pair in now)
            {
                Report(pair.Value.Key, pair.Value.Value, before.ContainsKey(pair.Key) ? "Stay" : "Enter");
            }
            foreach (KeyValuePair<long, KeyValuePair<Collider, Collider>> pair in before)
            {
                if (!now.ContainsKey(pair.Key) && pair.Value.Key.Queryable && pair.Value.Value.Queryable)
                {
                    Report(pair.Value.Key, pair.Value.Value, "Exit");
                }
            }
        }

        static void PushOut(Rigidbody rb, Collider own, List<Collider> all)
        {
            foreach (Collider other in all)
            {
                if (other.isTrigger || !Collides(own, other) || !own.Overlaps(other))
                {
                    continue;
                }
                Bounds a = own.bounds;
                Bounds b = other.bounds;
                Vector3 push = Vector3.zero;
                float best = float.MaxValue;
                for (int i = 0; i < 3; i++)
                {
                    float up = b.max[i] - a.min[i];
                    float down = a.max[i] - b.min[i];
                    float amount = up < down ? up : -down;
                    if (Mathf.Abs(amount) < best)
                    {
                        best = Mathf.Abs(amount);
                        push = Vector3.zero;
                        push[i] = amount;
                    }
                }
                rb.transform.position += push;
                Vector3 n = push.normalized;
                if (Vector3.Dot(rb.velocity, n) < 0f)
                {
                    rb.velocity -= Vector3.Project(rb.velocity, n);
                }
                touched[Key(own, other)] = new KeyValuePair<Collider, Collider>(own, other);
            }
        }

        static void Report(Collider a, Collider b, string stage)
        {
            if (a.isTrigger || b.isTrigger)
            {
                SendTo(a, "OnTrigger" + stage, b);
                SendTo(b, "OnTrigger" + stage, a);
                return;
            }
            Rigidbody ra = a.attachedRigidbody;
            Rigidbody rb = b.attachedRigidbody;
            if ((ra == null || ra.isKinematic) && (rb == null || rb.isKinematic))
            {
                return;
            }
            Vector3 va = ra != null ? ra.velocity : Vector3.zero;
            Vector3 vb = rb != null ? rb.velocity : Vector3.zero;
            SendTo(a, "OnCollision" + stage, MakeCollision(a, b, va - vb));
            SendTo(b, "OnCollision" + stage, MakeCollision(b, a, vb - va));
        }

        static Collision MakeCollision(Collider self, Collider other, Vector3 relative)
        {
            Vector3 p = other.ClosestPointOnBounds(self.bounds.center);
            Vector3 n = (self.bounds.center - p).normalized;
            if (n == Vector3.zero)
            {
                n = -relative.normalized;
            }
            // Each collision gets one contact, taken from the closest point on the other
            // collider's bounds, while Unity reports the contact points its solver finds.
            return new Collision
            {
                collider = other,
                relativeVelocity = relative,
                contacts = new[] { new ContactPoint { point = p, normal = n, thisCollider = self, otherCollider = other } }
            };
        }

        static void SendTo(Collider c, string message, object arg)
        {
            if (!c.Live)
            {
                return;
            }
            Messages.Send(c.gameObject, message, arg);
            Rigidbody rb = c.attachedRigidbody;
            if (rb != null && rb.gameObject != c.gameObject && rb.Live)
            {
                Messages.Send(rb.gameObject, message, arg);
            }
        }
    }
}

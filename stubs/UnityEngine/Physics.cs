// Stand-in for the Unity engine (UnityEngine.Rigidbody, Collider, BoxCollider, Physics,
// RaycastHit). A rigidbody keeps its mass, drag, velocities, centre of mass and inertia, and each
// fixed step applies gravity and the forces added since the last one (plain Euler), then drag. A
// raycast hits the enabled box colliders of the scene on the layers of the mask.
namespace UnityEngine
{
    public sealed class Rigidbody : Component
    {
        private Vector3 _force;
        private Vector3 _torque;

        public float mass { get; set; } = 1f;

        public float drag { get; set; }

        public float angularDrag { get; set; } = 0.05f;

        public Vector3 velocity { get; set; }

        public Vector3 angularVelocity { get; set; }

        public Vector3 centerOfMass { get; set; }

        /// <summary>
        /// Stays (1, 1, 1) unless set; Unity computes the inertia tensor from the attached
        /// colliders and the mass.
        /// </summary>
        public Vector3 inertiaTensor { get; set; } = Vector3.one;

        public Quaternion inertiaTensorRotation { get; set; } = Quaternion.identity;

        public bool useGravity { get; set; } = true;

        public bool freezeRotation { get; set; }

        private bool isSleeping;

        public void Sleep()
        {
            isSleeping = true;
            velocity = Vector3.zero;
            angularVelocity = Vector3.zero;
        }

        public void WakeUp()
        {
            isSleeping = false;
        }

        public void AddForce(Vector3 force)
        {
            _force += force;
            isSleeping = false;
        }

        public void AddForceAtPosition(Vector3 force, Vector3 position)
        {
            AddForce(force);
            _torque += Vector3.Cross(position - transform.TransformPoint(centerOfMass), force);
        }

        internal override void EngineFixedStep(float dt)
        {
            if (isSleeping)
            {
                _force = _torque = Vector3.zero;
                return;
            }
            // Gravity is fixed here at -9.81 on y; Unity takes it from Physics.gravity, which
            // scripts can change.
            Vector3 acceleration = _force / Mathf.Max(mass, 1e-7f) + (useGravity ? new Vector3(0f, -9.81f, 0f) : Vector3.zero);
            velocity = (velocity + acceleration * dt) * Mathf.Clamp01(1f - drag * dt);
            Transform t = transform;
            t.position += velocity * dt;
            if (!freezeRotation)
            {
                Quaternion toBody = Quaternion.Inverse(t.rotation * inertiaTensorRotation);
                Vector3 local = toBody * _torque;
                Vector3 alpha = new Vector3(local.x / inertiaTensor.x, local.y / inertiaTensor.y, local.z / inertiaTensor.z);
                // No upper limit is put on the spin here, while Unity caps it at the rigidbody's
                // maxAngularVelocity.
                angularVelocity = (angularVelocity + Quaternion.Inverse(toBody) * alpha * dt) * Mathf.Clamp01(1f - angularDrag * dt);
                float degrees = angularVelocity.magnitude * dt * 57.29578f;
                if (degrees > 0f)
                {
                    Vector3 axis = angularVelocity.normalized;
                    float half = degrees * 0.008726646f;
                    float s = (float)System.Math.Sin(half);
                    t.rotation = new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)System.Math.Cos(half)) * t.rotation;
                }
            }
            _force = _torque = Vector3.zero;
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;

        internal override bool IsEnabled => enabled;

        /// <summary>
        /// Only BoxCollider overrides this, so a collider of any other kind is never hit by
        /// Physics.Raycast here; in Unity sphere, capsule and mesh colliders are hit too.
        /// </summary>
        internal virtual bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, out float distance)
        {
            distance = 0f;
            return false;
        }
    }

    /// <summary>
    /// A box of the given size around the centre, in the object's local space. A ray starting
    /// inside the box does not hit it, as in Unity.
    /// </summary>
    public sealed class BoxCollider : Collider
    {
        public Vector3 center { get; set; }

        public Vector3 size { get; set; } = Vector3.one;

        internal override bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, out float distance)
        {
            distance = 0f;
            Vector3 o = transform.InverseTransformPoint(origin) - center;
            Vector3 end = transform.InverseTransformPoint(origin + direction.normalized * maxDistance) - center;
            Vector3 d = end - o;
            float tMin = 0f, tMax = 1f;
            float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, hs = { size.x / 2f, size.y / 2f, size.z / 2f };
            for (int i = 0; i < 3; i++)
            {
                if (Mathf.Abs(ds[i]) < 1e-9f)
                {
                    if (os[i] < -hs[i] || os[i] > hs[i])
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (-hs[i] - os[i]) / ds[i], t2 = (hs[i] - os[i]) / ds[i];
                tMin = Mathf.Max(tMin, Mathf.Min(t1, t2));
                tMax = Mathf.Min(tMax, Mathf.Max(t1, t2));
                if (tMin > tMax)
                {
                    return false;
                }
            }
            distance = tMin * maxDistance;
            return tMin > 0f;
        }
    }

    public struct RaycastHit
    {
        public float distance { get; internal set; }

        public Collider collider { get; internal set; }
    }

    public static class Physics
    {
        /// <summary>
        /// The nearest hit of the ray within maxDistance on a collider whose layer is in the mask.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            bool hit = false;
            foreach (GameObject go in EngineHost.SceneObjects())
            {
                if (!go.activeInHierarchy || ((1 << go.layer) & layerMask) == 0)
                {
                    continue;
                }
                foreach (Component component in go.components)
                {
                    if (component is Collider c && !c.destroyed && c.enabled && c.Raycast(origin, direction, maxDistance, out float distance)
                        && (!hit || distance < hitInfo.distance))
                    {
                        hit = true;
                        hitInfo = new RaycastHit { distance = distance, collider = c };
                    }
                }
            }
            return hit;
        }
    }
}

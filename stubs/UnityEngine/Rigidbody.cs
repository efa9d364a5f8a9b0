// Stand-in for UnityEngine.Rigidbody (Unity cannot run here): after each FixedUpdate a body that is not
// kinematic takes its forces, gravity (-9.81) and drag into its velocity and moves by it, with frozen axes
// held; it comes to rest on the top of the collider below it, or on y = 0. OnCollisionEnter(Collision) goes
// to the body's object and to the other object when the body starts to touch another collider.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Rigidbody : Component
    {
        private static readonly SceneComponents<Rigidbody> made = new SceneComponents<Rigidbody>();
        private const float Gravity = -9.81f;

        [NonSerialized]
        private Vector3 pendingAcceleration;
        [NonSerialized]
        private Vector3 pendingVelocityChange;
        [NonSerialized]
        private Vector3? pendingPosition;
        [NonSerialized]
        private List<Collider> touching = new List<Collider>();

        static Rigidbody()
        {
            Engine.FixedStep += Step;
        }

        public Rigidbody()
        {
            made.Add(this);
        }

        public Vector3 velocity { get; set; }
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public RigidbodyConstraints constraints { get; set; }
        public float mass { get; set; } = 1f;
        /// <summary>How fast the velocity dies away, per second, as Unity's drag.</summary>
        public float drag { get; set; }

        public void AddForce(Vector3 force, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Force:
                    pendingAcceleration += force / mass;
                    break;
                case ForceMode.Acceleration:
                    pendingAcceleration += force;
                    break;
                case ForceMode.Impulse:
                    pendingVelocityChange += force / mass;
                    break;
                default:
                    pendingVelocityChange += force;
                    break;
            }
        }

        /// <summary>Moves the body there at the next physics step.</summary>
        public void MovePosition(Vector3 position)
        {
            pendingPosition = position;
        }

        private static void Step()
        {
            float dt = Time.fixedDeltaTime;
            List<Rigidbody> bodies = made.Active();
            List<KeyValuePair<Collider, Bounds>> solids = Solids();
            foreach (Rigidbody body in bodies)
            {
                if (!body.destroyed && body.gameObject.activeInHierarchy)
                {
                    body.Move(dt, solids);
                }
            }
            solids = Solids();
            foreach (Rigidbody body in bodies)
            {
                if (!body.destroyed && body.gameObject.activeInHierarchy && !body.isKinematic)
                {
                    body.Touch(solids);
                }
            }
        }

        /// <summary>The enabled solid (not trigger) colliders on active scene objects, with their boxes.</summary>
        private static List<KeyValuePair<Collider, Bounds>> Solids()
        {
            List<KeyValuePair<Collider, Bounds>> solids = new List<KeyValuePair<Collider, Bounds>>();
            foreach (Collider c in Physics.Colliders(~0))
            {
                if (!c.isTrigger)
                {
                    solids.Add(new KeyValuePair<Collider, Bounds>(c, c.bounds));
                }
            }
            return solids;
        }

        private void Move(float dt, List<KeyValuePair<Collider, Bounds>> solids)
        {
            if (pendingPosition.HasValue)
            {
                transform.position = pendingPosition.Value;
                pendingPosition = null;
            }
            if (isKinematic)
            {
                pendingAcceleration = pendingVelocityChange = Vector3.zero;
                return;
            }
            Vector3 v = velocity + pendingVelocityChange + pendingAcceleration * dt;
            pendingAcceleration = pendingVelocityChange = Vector3.zero;
            if (useGravity)
            {
                v.y += Gravity * dt;
            }
            v *= Mathf.Clamp01(1f - drag * dt);
            v = Freeze(v);
            List<Collider> own = OwnColliders();
            Bounds before = OwnBounds(own);
            float startY = transform.position.y;
            transform.position += v * dt;
            Bounds after = OwnBounds(own);
            float support = Support(before, own, solids);
            if (after.min.y < support)
            {
                // A body already resting there keeps its height exactly, as a sleeping body does.
                Vector3 p = transform.position;
                transform.position = Mathf.Abs(before.min.y - support) < 1e-4f ? new Vector3(p.x, startY, p.z) : p + new Vector3(0f, support - after.min.y, 0f);
                if (v.y < 0f)
                {
                    v.y = 0f;
                }
            }
            velocity = v;
        }

        private Vector3 Freeze(Vector3 v)
        {
            if ((constraints & RigidbodyConstraints.FreezePositionX) != 0)
            {
                v.x = 0f;
            }
            if ((constraints & RigidbodyConstraints.FreezePositionY) != 0)
            {
                v.y = 0f;
            }
            if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0)
            {
                v.z = 0f;
            }
            return v;
        }

        /// <summary>The highest top under the body (a collider whose top is below the body's middle and that
        /// overlaps it across), or the ground at y = 0 when the body was not below it.</summary>
        private static float Support(Bounds body, List<Collider> own, List<KeyValuePair<Collider, Bounds>> solids)
        {
            float support = body.min.y >= -0.01f ? 0f : float.NegativeInfinity;
            foreach (KeyValuePair<Collider, Bounds> solid in solids)
            {
                Bounds b = solid.Value;
                bool across = b.min.x < body.max.x && b.max.x > body.min.x && b.min.z < body.max.z && b.max.z > body.min.z;
                if (across && b.max.y <= body.center.y && b.max.y > support && !own.Contains(solid.Key))
                {
                    support = b.max.y;
                }
            }
            return support;
        }

        /// <summary>Sends OnCollisionEnter for the colliders the body has come to touch since the last step.</summary>
        private void Touch(List<KeyValuePair<Collider, Bounds>> solids)
        {
            List<Collider> own = OwnColliders();
            List<Collider> now = new List<Collider>();
            if (own.Count > 0)
            {
                Bounds body = OwnBounds(own);
                body.Expand(0.02f);
                foreach (KeyValuePair<Collider, Bounds> solid in solids)
                {
                    if (solid.Value.Intersects(body) && !own.Contains(solid.Key))
                    {
                        now.Add(solid.Key);
                    }
                }
            }
            List<Collider> before = touching;
            touching = now;
            foreach (Collider c in now)
            {
                if (before.Contains(c) || destroyed || c.destroyed || !gameObject.activeInHierarchy)
                {
                    continue;
                }
                Rigidbody other = c.attachedRigidbody;
                GameObject otherObject = other != null ? other.gameObject : c.gameObject;
                gameObject.SendMessage("OnCollisionEnter", new Collision(otherObject, c), SendMessageOptions.DontRequireReceiver);
                // A body that moves makes its own check, and is told from there.
                if (other == null || other.isKinematic)
                {
                    otherObject.SendMessage("OnCollisionEnter", new Collision(gameObject, own[0]), SendMessageOptions.DontRequireReceiver);
                }
            }
        }

        /// <summary>The body's enabled solid colliders: on its object and its children, not under another body.</summary>
        private List<Collider> OwnColliders()
        {
            List<Collider> own = new List<Collider>();
            foreach (Collider c in GetComponentsInChildren<Collider>())
            {
                if (c.enabled && !c.isTrigger && c.attachedRigidbody == this)
                {
                    own.Add(c);
                }
            }
            return own;
        }

        /// <summary>The box around the body's own colliders, or its position when it has none.</summary>
        private Bounds OwnBounds(List<Collider> own)
        {
            if (own.Count == 0)
            {
                return new Bounds(transform.position, Vector3.zero);
            }
            Bounds all = own[0].bounds;
            foreach (Collider c in own)
            {
                all.Encapsulate(c.bounds);
            }
            return all;
        }
    }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotationZ = 64,
        FreezePosition = 14,
        FreezeRotation = 112,
        FreezeAll = 126
    }

    public enum ForceMode
    {
        Force = 0,
        Impulse = 1,
        VelocityChange = 2,
        Acceleration = 5
    }

    public class Collision
    {
        internal Collision(GameObject gameObject, Collider collider)
        {
            this.gameObject = gameObject;
            this.collider = collider;
        }

        /// <summary>The other object: the other collider's rigidbody's object, or the collider's.</summary>
        public GameObject gameObject { get; private set; }
        public Collider collider { get; private set; }
    }
}

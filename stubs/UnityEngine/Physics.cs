// Stand-in for Unity (not Unity itself): axis-aligned colliders, bodies, rays and triggers,
// doing the plain physics that the game's scripts rely on.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.AI;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        public bool isTrigger;

        //World centre and half size of the box the collider takes up
        internal abstract Vector3 Center { get; }
        internal abstract Vector3 Extents { get; }

        internal bool IsBody => this is CharacterController || GetComponent<Rigidbody>() != null;

        internal bool Overlaps(Vector3 center, Vector3 extents)
        {
            Vector3 d = Center - center, e = Extents + extents;
            return Math.Abs(d.x) < e.x && Math.Abs(d.y) < e.y && Math.Abs(d.z) < e.z;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override Vector3 Center => transform.position + transform.rotation * Vector3.Scale(center, transform.lossyScale);
        internal override Vector3 Extents => Vector3.Scale(size, transform.lossyScale) * 0.5f;
    }

    public class CharacterController : Collider
    {
        public Vector3 center;
        public float height = 2, radius = 0.5f;

        public bool isGrounded { get; private set; }

        internal override Vector3 Center => transform.position + center;
        internal override Vector3 Extents => new Vector3(radius, height / 2, radius);

        //Moves by motion; the ground is at y = 0, the tiles' floor
        public void Move(Vector3 motion)
        {
            // Motion passes through every collider and only the y = 0 ground stops it, whereas
            // Unity's controller is blocked by colliders in its way.
            transform.position += motion;
            float belowGround = height / 2 - Center.y;
            isGrounded = belowGround >= 0;
            if (isGrounded)
            {
                transform.position += new Vector3(0, belowGround, 0);
            }
        }
    }

    public enum ForceMode { Impulse }

    public class Rigidbody : Component
    {
        public float mass = 1;
        public Vector3 velocity;

        public void AddForce(Vector3 force, ForceMode mode) => velocity += force / mass;
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }

        public Vector3 GetPoint(float distance) => origin + direction * distance;
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
    }

    public static class Physics
    {
        internal static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Raycast(ray.origin, ray.direction, out hitInfo, Mathf.Infinity, -1);

        //The nearest collider on the layers of layerMask that the ray enters, not one it starts inside
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit { distance = maxDistance };
            direction = direction.normalized;
            foreach (Collider c in Colliders(layerMask))
            {
                float near = float.NegativeInfinity, far = maxDistance;
                Vector3 center = c.Center, extents = c.Extents;
                for (int i = 0; i < 3; i++)
                {
                    float from = origin[i] - center[i];
                    if (direction[i] != 0)
                    {
                        float t1 = (-extents[i] - from) / direction[i], t2 = (extents[i] - from) / direction[i];
                        near = Math.Max(near, Math.Min(t1, t2));
                        far = Math.Min(far, Math.Max(t1, t2));
                    }
                    else if (Math.Abs(from) > extents[i])
                    {
                        far = float.NegativeInfinity;
                    }
                }
                if (near >= 0 && near <= far && near < hitInfo.distance)
                {
                    hitInfo = new RaycastHit { collider = c, distance = near };
                }
            }
            return hitInfo.collider != null;
        }

        //Boxes are axis-aligned: orientation is not used
        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask) =>
            Colliders(layerMask).Where(c => c.Overlaps(center, halfExtents)).ToArray();

        static IEnumerable<Collider> Colliders(int layerMask) =>
            Engine.Scene().Where(g => (layerMask & 1 << g.layer) != 0).SelectMany(g => g.components.OfType<Collider>());

        //One fixed step: bodies and agents move, then each trigger that starts to overlap a body, or is one, is told on both sides
        internal static void Simulate(float step)
        {
            // There is no gravity and no collision response, so a body keeps its velocity. Unity's
            // default Rigidbody would fall.
            foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>())
            {
                body.transform.position += body.velocity * step;
            }
            foreach (NavMeshAgent agent in Object.FindObjectsOfType<NavMeshAgent>())
            {
                agent.Walk(step);
            }
            List<Collider> colliders = Colliders(-1).ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if ((a.isTrigger || b.isTrigger) && (a.IsBody || b.IsBody) && a.gameObject != b.gameObject
                        && a.Overlaps(b.Center, b.Extents) && now.Add((a, b)) && !touching.Contains((a, b)))
                    {
                        // Only OnTriggerEnter is sent; Unity also sends OnTriggerStay and
                        // OnTriggerExit, which this stub never calls.
                        Engine.Send(a.gameObject, "OnTriggerEnter", b);
                        Engine.Send(b.gameObject, "OnTriggerEnter", a);
                    }
                }
            }
            touching = now;
        }
    }
}

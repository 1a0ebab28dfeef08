// A stand-in for the Unity engine's 2D physics: bodies moved by gravity, forces and velocity, and
// boxes and circles that overlap by position, with their contact messages. A falling body comes to
// rest on a collider beneath it, so bodies stack. No bounce, friction or sideways push.
// Also the particle system's speed and animation curves.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D
    {
        Force,
        Impulse
    }

    public class Rigidbody2D : Component
    {
        Vector2 force;
        public Vector2 velocity;
        public float gravityScale = 1;
        public bool isKinematic;

        /// <summary>
        /// Unity divides both modes by the body's mass; here neither does, so every body acts as if
        /// its mass were 1.
        /// </summary>
        public void AddForce(Vector2 f, ForceMode2D mode = ForceMode2D.Force)
        {
            if (isKinematic)
                return;
            if (mode == ForceMode2D.Impulse)
                velocity += f;
            else
                force += f;
        }

        public Vector2 GetRelativeVector(Vector2 relativeVector)
        {
            return transform.rotation * relativeVector;
        }

        internal override void Tick()
        {
            if (!isKinematic)
                velocity += (new Vector2(0, -9.81f) * gravityScale + force) * Time.deltaTime;
            force = new Vector2(0, 0);
            transform.position += (Vector3)(velocity * Time.deltaTime);
        }
    }

    public class Collider2D : Component
    {
        public Vector2 offset;
        public bool isTrigger;

        internal Vector2 center
        {
            get { return (Vector2)transform.position + offset; }
        }

        /// <summary>
        /// Unity answers from the contacts of its last physics step; here the pair is tested at the
        /// moment of the call, by overlap or by the resting set the last Step filled.
        /// </summary>
        public bool IsTouching(Collider2D other)
        {
            return this && other && gameObject.activeInHierarchy && other.gameObject.activeInHierarchy && Physics2D.Touch(this, other);
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }

        public GameObject gameObject
        {
            get { return collider.gameObject; }
        }
    }

    public static class Physics2D
    {
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        static readonly HashSet<(Collider2D, Collider2D)> resting = new HashSet<(Collider2D, Collider2D)>();

        static (Collider2D, Collider2D) Pair(Collider2D a, Collider2D b)
        {
            return a.id < b.id ? (a, b) : (b, a);
        }

        static float HalfHeight(Collider2D c)
        {
            return c is BoxCollider2D box ? box.size.y / 2 : ((CircleCollider2D)c).radius;
        }

        static float Top(Collider2D c)
        {
            return c.center.y + HalfHeight(c);
        }

        internal static bool Touch(Collider2D a, Collider2D b)
        {
            return resting.Contains(Pair(a, b)) || Overlap(a, b);
        }

        /// <summary>Rests each body, lowest first, on top of the highest solid collider that its bottom came down into this frame.</summary>
        static void Settle(List<Collider2D> all)
        {
            resting.Clear();
            List<Collider2D> solid = all.Where(c => !c.isTrigger).ToList();
            foreach (Collider2D c in solid.OrderBy(c => c.center.y))
            {
                Rigidbody2D body = c.GetComponent<Rigidbody2D>();
                if (!body || body.isKinematic)
                    continue;
                float bottom = c.center.y - HalfHeight(c);
                float fell = -body.velocity.y * Time.deltaTime + 0.001f;
                Collider2D under = solid.Where(o => o.gameObject != c.gameObject && Overlap(c, o) && Top(o) - bottom <= fell).MaxBy(Top);
                if (!under)
                    continue;
                c.transform.position += new Vector3(0, Top(under) - bottom);
                body.velocity = new Vector2(body.velocity.x, 0);
                resting.Add(Pair(c, under));
            }
        }

        /// <summary>
        /// Boxes and circles here ignore the transform's rotation and scale, both of which Unity
        /// applies to its colliders.
        /// </summary>
        internal static bool Overlap(Collider2D a, Collider2D b)
        {
            if (a is CircleCollider2D && b is BoxCollider2D)
                return Overlap(b, a);
            Vector2 d = b.center - a.center;
            if (a is BoxCollider2D box && b is BoxCollider2D other)
                return Mathf.Abs(d.x) < (box.size.x + other.size.x) / 2 && Mathf.Abs(d.y) < (box.size.y + other.size.y) / 2;
            float r = ((CircleCollider2D)b).radius;
            if (a is CircleCollider2D circle)
                return d.magnitude < circle.radius + r;
            Vector2 half = ((BoxCollider2D)a).size / 2;
            return new Vector2(d.x - Mathf.Clamp(d.x, -half.x, half.x), d.y - Mathf.Clamp(d.y, -half.y, half.y)).magnitude < r;
        }

        internal static void Step()
        {
            List<Collider2D> all = Host.Live().SelectMany(g => g.components).OfType<Collider2D>().Where(c => !c.doomed).ToList();
            Settle(all);
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                    if (Touch(all[i], all[j]))
                        now.Add(Pair(all[i], all[j]));
            foreach ((Collider2D a, Collider2D b) in now.Where(p => !touching.Contains(p)).ToList())
            {
                bool trigger = a.isTrigger || b.isTrigger;
                Host.SendAll(a.gameObject, trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D", trigger ? b : new Collision2D { collider = b });
                Host.SendAll(b.gameObject, trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D", trigger ? a : new Collision2D { collider = a });
            }
            // Only pairs with no trigger get an exit message here. Unity also sends
            // OnTriggerExit2D, and Stay messages each step, none of which this stub sends.
            foreach ((Collider2D a, Collider2D b) in touching.Where(p => !now.Contains(p) && !p.Item1.isTrigger && !p.Item2.isTrigger && p.Item1 && p.Item2).ToList())
            {
                Host.SendAll(a.gameObject, "OnCollisionExit2D", new Collision2D { collider = b });
                Host.SendAll(b.gameObject, "OnCollisionExit2D", new Collision2D { collider = a });
            }
            touching = now;
        }

        internal static void Reset()
        {
            touching.Clear();
            resting.Clear();
        }
    }

    public class ParticleSystem : Component
    {
        float speed = 1;

        public struct VelocityOverLifetimeModule
        {
            readonly ParticleSystem system;

            internal VelocityOverLifetimeModule(ParticleSystem system)
            {
                this.system = system;
            }

            public float speedModifier
            {
                get { return system.speed; }
                set { system.speed = value; }
            }
        }

        public VelocityOverLifetimeModule velocityOverLifetime
        {
            get { return new VelocityOverLifetimeModule(this); }
        }
    }

    public struct Keyframe
    {
        public float time;
        public float value;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }
    }

    public class AnimationCurve
    {
        public Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        /// <summary>The value at time, linear between keys and held past the ends.</summary>
        public float Evaluate(float time)
        {
            if (keys.Length == 0)
                return 0;
            if (time <= keys[0].time)
                return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
                if (time <= keys[i].time)
                    return Mathf.Lerp(keys[i - 1].value, keys[i].value, (time - keys[i - 1].time) / (keys[i].time - keys[i - 1].time));
            return keys[keys.Length - 1].value;
        }
    }
}

// Stand-in for the engine's 2D physics, plain: bodies fall with gravity and land on solid box
// colliders, triggers report when they start to overlap a collider with a body, and a circle
// query finds colliders by layer. No rotation, friction or bounce.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Every body here is pulled by gravity and set down on solid colliders, with no body type,
    /// mass or drag as Unity's has, so no body here can be kinematic or static.
    /// </summary>
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1f;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;

        public Rigidbody2D attachedRigidbody
        {
            get { return rigidbody2D; }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        public Vector2 offset;

        internal Vector2 Min
        {
            get { return (Vector2)transform.position + offset - size * 0.5f; }
        }

        internal Vector2 Max
        {
            get { return (Vector2)transform.position + offset + size * 0.5f; }
        }

        internal bool Overlaps(BoxCollider2D other)
        {
            return Min.x < other.Max.x && other.Min.x < Max.x && Min.y < other.Max.y && other.Min.y < Max.y;
        }
    }

    public class Collision2D
    {
        public GameObject gameObject;
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask)
        {
            return mask.value;
        }
    }

    public static class Physics2D
    {
        private const float Gravity = -9.81f;
        private static HashSet<(BoxCollider2D, BoxCollider2D)> contacts = new HashSet<(BoxCollider2D, BoxCollider2D)>();
        private static HashSet<(BoxCollider2D, BoxCollider2D)> overlaps = new HashSet<(BoxCollider2D, BoxCollider2D)>();

        private static List<BoxCollider2D> Colliders()
        {
            return Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<BoxCollider2D>()).Where(c => c.enabled).ToList();
        }

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask)
        {
            return Colliders().FirstOrDefault(c =>
            {
                Vector2 nearest = new Vector2(Mathf.Clamp(point.x, c.Min.x, c.Max.x), Mathf.Clamp(point.y, c.Min.y, c.Max.y));
                return (layerMask & (1 << c.gameObject.layer)) != 0 && ((Vector3)(nearest - point)).magnitude <= radius;
            });
        }

        internal static void Simulate(float step)
        {
            List<BoxCollider2D> colliders = Colliders();
            HashSet<(BoxCollider2D, BoxCollider2D)> touching = new HashSet<(BoxCollider2D, BoxCollider2D)>();
            foreach (Rigidbody2D body in colliders.Select(c => c.attachedRigidbody).Where(b => b != null).Distinct().ToList())
            {
                body.velocity.y += Gravity * body.gravityScale * step;
                body.transform.position += (Vector3)(body.velocity * step);
                // A falling body that has crossed the top of a solid collider since the last step
                // is set down on it, however far it went past.
                foreach (BoxCollider2D own in colliders.Where(c => c.attachedRigidbody == body && !c.isTrigger))
                {
                    foreach (BoxCollider2D other in colliders.Where(c => c.attachedRigidbody != body && !c.isTrigger))
                    {
                        float bottomBefore = own.Min.y - body.velocity.y * step;
                        if (body.velocity.y <= 0 && own.Min.x < other.Max.x && other.Min.x < own.Max.x
                            && own.Min.y < other.Max.y && bottomBefore >= other.Max.y - 0.01f)
                        {
                            body.transform.position += new Vector3(0, other.Max.y - own.Min.y, 0);
                            body.velocity.y = 0;
                            touching.Add((own, other));
                        }
                    }
                }
            }
            // Only enter messages are sent, both for collisions here and for triggers below; Unity
            // also sends stay and exit messages, which nothing here does.
            foreach ((BoxCollider2D own, BoxCollider2D other) in touching.Except(contacts))
            {
                own.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { gameObject = other.gameObject });
                other.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { gameObject = own.gameObject });
            }
            contacts = touching;

            HashSet<(BoxCollider2D, BoxCollider2D)> overlapping = new HashSet<(BoxCollider2D, BoxCollider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    BoxCollider2D a = colliders[i], b = colliders[j];
                    if ((a.isTrigger || b.isTrigger) && (a.attachedRigidbody != null || b.attachedRigidbody != null)
                        && a.attachedRigidbody != b.attachedRigidbody && a.Overlaps(b))
                    {
                        overlapping.Add((a, b));
                    }
                }
            }
            foreach ((BoxCollider2D a, BoxCollider2D b) in overlapping.Except(overlaps).ToList())
            {
                a.gameObject.SendMessage("OnTriggerEnter2D", b);
                b.gameObject.SendMessage("OnTriggerEnter2D", a);
            }
            overlaps = overlapping;
        }
    }
}

// Stand-in for the Unity engine (not Unity): 2D contacts without a solver. Each frame rigidbodies move
// by their velocity, and overlapping boxes get OnTriggerEnter2D/Exit2D or OnCollisionEnter2D.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public class Collider2D : Behaviour {
        public bool isTrigger;
        /// <summary>The Rigidbody2D on this object or the nearest parent.</summary>
        public Rigidbody2D attachedRigidbody {
            get {
                for (var t = transform; t != null; t = t.parent)
                    if (t.GetComponent<Rigidbody2D>() is Rigidbody2D rb) return rb;
                return null;
            }
        }
    }

    public class BoxCollider2D : Collider2D {
        public Vector2 size = new Vector2(1, 1);

        /// <summary>The four corners in the world: size times scale, turned by the z rotation.</summary>
        internal Vector2[] Corners() {
            Vector3 s = transform.lossyScale;
            float hx = size.x * s.x / 2, hy = size.y * s.y / 2;
            return new[] { new Vector2(-hx, -hy), new Vector2(hx, -hy), new Vector2(hx, hy), new Vector2(-hx, hy) }
                .Select(c => (Vector2)(transform.position + transform.rotation * (Vector3)c)).ToArray();
        }
        public Bounds bounds {
            get {
                var c = Corners();
                float x0 = c.Min(p => p.x), x1 = c.Max(p => p.x), y0 = c.Min(p => p.y), y1 = c.Max(p => p.y);
                return new Bounds(new Vector3((x0 + x1) / 2, (y0 + y1) / 2, transform.position.z), new Vector3(x1 - x0, y1 - y0, 0));
            }
        }
    }

    public class Rigidbody2D : Component {
        public Vector2 velocity;
        public float angularVelocity;
        /// <summary>Linear drag, as set in the inspector: the velocity falls by it each second.</summary>
        public float drag;
        public Vector2 position => transform.position;
        public float rotation => transform.eulerAngles.z;
    }

    public struct ContactPoint2D { public Vector2 point; }

    public class Collision2D {
        /// <summary>The other object's collider.</summary>
        public Collider2D collider;
        public ContactPoint2D[] contacts;
    }

    public static class Physics2D {
        internal static void Step(float dt, HashSet<(Collider2D, Collider2D)> contacts) {
            var live = Host.Live().Where(g => g.activeInHierarchy).SelectMany(g => g.components).ToList();
            // Only velocity moves a body here: there is no gravity and angularVelocity never turns
            // it, unlike Unity, where a dynamic Rigidbody2D falls under gravity and spins by its
            // angular velocity.
            foreach (var rb in live.OfType<Rigidbody2D>().Where(r => r.velocity != Vector2.zero)) {
                rb.transform.position += (Vector3)(rb.velocity * dt);
                rb.velocity = rb.velocity * (1 / (1 + rb.drag * dt));
            }
            var boxes = live.OfType<BoxCollider2D>().Where(c => c.enabled).ToList();
            var touching = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < boxes.Count; i++)
                for (int j = i + 1; j < boxes.Count; j++) {
                    BoxCollider2D a = boxes[i], b = boxes[j];
                    Rigidbody2D ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if ((ra == null && rb == null) || ra == rb) continue;
                    Vector2[] ca = a.Corners(), cb = b.Corners();
                    // Overlapping solid boxes are only reported, never pushed apart or stopped,
                    // whereas Unity's solver separates them and changes their velocities.
                    if (!Overlap(ca, cb)) continue;
                    touching.Add((a, b));
                    if (!contacts.Add((a, b))) continue;
                    if (a.isTrigger || b.isTrigger) {
                        Send(a, ra, "OnTriggerEnter2D", b);
                        Send(b, rb, "OnTriggerEnter2D", a);
                    } else {
                        var points = ca.Where(p => Inside(p, cb)).Concat(cb.Where(p => Inside(p, ca))).ToList();
                        if (points.Count == 0) points.Add((a.bounds.center + b.bounds.center) / 2);
                        var hit = points.Select(p => new ContactPoint2D { point = p }).ToArray();
                        Send(a, ra, "OnCollisionEnter2D", new Collision2D { collider = b, contacts = hit });
                        Send(b, rb, "OnCollisionEnter2D", new Collision2D { collider = a, contacts = hit });
                    }
                }
            // Pairs that stop touching send only OnTriggerExit2D. Unity also sends
            // OnCollisionExit2D for solid pairs, and OnTriggerStay2D or OnCollisionStay2D each
            // step while pairs touch, none of which this stub sends.
            foreach (var (a, b) in contacts.Where(p => !touching.Contains(p)).ToList()) {
                contacts.Remove((a, b));
                if (a == null || b == null || !(a.isTrigger || b.isTrigger)) continue;
                Send(a, a.attachedRigidbody, "OnTriggerExit2D", b);
                Send(b, b.attachedRigidbody, "OnTriggerExit2D", a);
            }
        }

        /// <summary>To the collider's object, and to its rigidbody's object when that is another.</summary>
        static void Send(Collider2D c, Rigidbody2D rb, string message, object other) {
            c.gameObject.SendMessage(message, other);
            if (rb != null && rb.gameObject != c.gameObject) rb.gameObject.SendMessage(message, other);
        }

        /// <summary>Separating axis test of two convex quadrilaterals.</summary>
        static bool Overlap(Vector2[] a, Vector2[] b) {
            foreach (var poly in new[] { a, b })
                for (int i = 0; i < 4; i++) {
                    Vector2 e = poly[(i + 1) % 4] - poly[i], n = new Vector2(-e.y, e.x);
                    float Dot(Vector2 p) => p.x * n.x + p.y * n.y;
                    if (a.Max(Dot) < b.Min(Dot) || b.Max(Dot) < a.Min(Dot)) return false;
                }
            return true;
        }

        static bool Inside(Vector2 p, Vector2[] box) {
            for (int i = 0; i < 4; i++) {
                Vector2 e = box[(i + 1) % 4] - box[i], d = p - box[i];
                if (e.x * d.y - e.y * d.x < 0) return false;
            }
            return true;
        }
    }
}

// Stand-in for Unity's built-in components: Camera, renderers, particles, animation, audio and 2D colliders with trigger checks (engine not available here).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Orthographic: the view is 2 * orthographicSize high and aspect times that wide, centred on
    /// the camera; screen points are pixels from the bottom-left of the camera's rect.
    /// </summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public Rect rect = new Rect(0f, 0f, 1f, 1f);

        public float aspect => Screen.width * rect.width / (Screen.height * rect.height);

        /// <summary>
        /// The enabled Camera of the first active object tagged MainCamera.
        /// </summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in EngineHost.objects)
                {
                    Camera c = go.activeInHierarchy && go.tag == "MainCamera" ? go.GetComponent<Camera>() : null;
                    if (c != null && c.enabled)
                        return c;
                }
                return null;
            }
        }

        /// <summary>
        /// Ignores the camera's rotation and handles only orthographic projection, unlike Unity,
        /// which applies the full view and projection matrices.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(
                Screen.width * (rect.x + rect.width * ((p.x - c.x) / (orthographicSize * aspect) + 1f) * 0.5f),
                Screen.height * (rect.y + rect.height * ((p.y - c.y) / orthographicSize + 1f) * 0.5f),
                p.z - c.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(
                c.x + ((p.x / Screen.width - rect.x) / rect.width * 2f - 1f) * orthographicSize * aspect,
                c.y + ((p.y / Screen.height - rect.y) / rect.height * 2f - 1f) * orthographicSize,
                c.z + p.z);
        }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class LineRenderer : Renderer
    {
        public Material material;
        public Color startColor = Color.white;
        public float widthMultiplier = 1f;
        private Vector3[] positions = new Vector3[0];

        public int positionCount
        {
            get { return positions.Length; }
            set { Array.Resize(ref positions, value); }
        }

        public void SetPositions(Vector3[] points) => Array.Copy(points, positions, Math.Min(points.Length, positions.Length));
    }

    public class Shader : Object
    {
        /// <summary>
        /// Returns a new Shader for any name, even one that does not exist, unlike Unity, which
        /// gives null.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        public Shader shader;

        public Material(Shader shader)
        {
            this.shader = shader;
        }
    }

    /// <summary>
    /// Nothing is emitted; main.loop and main.duration are the public fields.
    /// </summary>
    public class ParticleSystem : Component
    {
        public bool loop = true;
        public float duration = 5f;

        public MainModule main => new MainModule(this);

        public void Play()
        {
        }

        public void Stop()
        {
        }

        /// <summary>
        /// loop and duration are read-only here, while Unity's MainModule lets them be set.
        /// </summary>
        public struct MainModule
        {
            private readonly ParticleSystem ps;

            internal MainModule(ParticleSystem ps)
            {
                this.ps = ps;
            }

            public bool loop => ps.loop;

            public float duration => ps.duration;
        }
    }

    public class AnimationClip : Object
    {
        public float length;
        public bool isLooping;
    }

    public class Animation : Behaviour
    {
        public AnimationClip clip;

        /// <summary>
        /// Plays nothing and always returns true, whereas Unity returns false when there is no clip
        /// to play.
        /// </summary>
        public bool Play() => true;
    }

    /// <summary>
    /// Nothing is heard: isPlaying ends after the clip's length unless looping.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        private bool playing;
        private float started;

        public bool isPlaying => playing && clip != null && (loop || Time.time < started + clip.length);

        public void Play()
        {
            playing = true;
            started = Time.time;
        }

        public void Stop() => playing = false;
    }

    public class AudioListener : Behaviour
    {
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset;

        /// <summary>
        /// The centre ignores the object's rotation, unlike Unity, where the collider follows the
        /// whole transform.
        /// </summary>
        internal Vector2 Center => (Vector2)transform.position + offset;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);
    }

    /// <summary>
    /// A polyline; points are relative to the object's position.
    /// </summary>
    public class EdgeCollider2D : Collider2D
    {
        public Vector2[] points = { new Vector2(-0.5f, 0f), new Vector2(0.5f, 0f) };
    }

    /// <summary>
    /// Each frame, colliders of different active objects that start to overlap get
    /// OnTriggerEnter2D(other) on the scripts of both objects. Scale is ignored.
    /// </summary>
    internal static class Triggers
    {
        private static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        internal static void Clear() => touching.Clear();

        /// <summary>
        /// Any two overlapping enabled colliders trigger here, with no isTrigger flag or
        /// Rigidbody2D needed as in Unity, and only OnTriggerEnter2D is sent, never a stay or exit
        /// message.
        /// </summary>
        internal static void Step()
        {
            List<Collider2D> all = new List<Collider2D>();
            foreach (GameObject go in EngineHost.objects)
            {
                if (!go.destroyed && go.activeInHierarchy)
                    all.AddRange(go.GetComponents<Collider2D>().Where(c => c.enabled));
            }
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            List<(Collider2D, Collider2D)> entered = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < all.Count; i++)
            {
                for (int j = i + 1; j < all.Count; j++)
                {
                    (Collider2D, Collider2D) pair = (all[i], all[j]);
                    if (all[i].go != all[j].go && Overlap(all[i], all[j]))
                    {
                        now.Add(pair);
                        if (!touching.Contains(pair))
                            entered.Add(pair);
                    }
                }
            }
            touching = now;
            foreach ((Collider2D a, Collider2D b) in entered)
            {
                Send(a, b);
                Send(b, a);
            }
        }

        private static void Send(Collider2D self, Collider2D other)
        {
            foreach (Component c in self.go.components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.destroyed && self.go.activeInHierarchy)
                    EngineHost.Call(mb, "OnTriggerEnter2D", other);
            }
        }

        private static int Rank(Collider2D c) => c is CircleCollider2D ? 0 : c is BoxCollider2D ? 1 : 2;

        private static bool Overlap(Collider2D a, Collider2D b)
        {
            if (Rank(a) > Rank(b))
                (a, b) = (b, a);
            Vector2 ca = a.Center;
            Vector2 cb = b.Center;
            if (a is CircleCollider2D circle)
            {
                float r = circle.radius;
                if (b is CircleCollider2D other)
                    return (ca - cb).sqrMagnitude <= (r + other.radius) * (r + other.radius);
                if (b is BoxCollider2D box)
                {
                    Vector2 h = box.size * 0.5f;
                    Vector2 p = new Vector2(Mathf.Clamp(ca.x, cb.x - h.x, cb.x + h.x), Mathf.Clamp(ca.y, cb.y - h.y, cb.y + h.y));
                    return (p - ca).sqrMagnitude <= r * r;
                }
                return AnySegment((EdgeCollider2D)b, (p, q) => SegmentDistance2(ca, p, q) <= r * r);
            }
            if (a is BoxCollider2D boxA)
            {
                Vector2 ha = boxA.size * 0.5f;
                if (b is BoxCollider2D boxB)
                {
                    Vector2 hb = boxB.size * 0.5f;
                    return Math.Abs(ca.x - cb.x) <= ha.x + hb.x && Math.Abs(ca.y - cb.y) <= ha.y + hb.y;
                }
                return AnySegment((EdgeCollider2D)b, (p, q) => SegmentHitsBox(p, q, ca - ha, ca + ha));
            }
            // Two edge colliders count as overlapping when their segments cross, while Unity never
            // reports contact between two edge colliders.
            return AnySegment((EdgeCollider2D)a, (p, q) => AnySegment((EdgeCollider2D)b, (s, t) => SegmentsCross(p, q, s, t)));
        }

        private static bool AnySegment(EdgeCollider2D e, Func<Vector2, Vector2, bool> test)
        {
            Vector2 o = e.Center;
            for (int i = 0; i + 1 < e.points.Length; i++)
            {
                if (test(e.points[i] + o, e.points[i + 1] + o))
                    return true;
            }
            return false;
        }

        private static float SegmentDistance2(Vector2 c, Vector2 p, Vector2 q)
        {
            Vector2 d = q - p;
            float t = d.sqrMagnitude > 0f ? Mathf.Clamp01(((c.x - p.x) * d.x + (c.y - p.y) * d.y) / d.sqrMagnitude) : 0f;
            return (p + d * t - c).sqrMagnitude;
        }

        /// <summary>
        /// Clips the segment against the box (Liang-Barsky).
        /// </summary>
        private static bool SegmentHitsBox(Vector2 p, Vector2 q, Vector2 min, Vector2 max)
        {
            float t0 = 0f;
            float t1 = 1f;
            Vector2 d = q - p;
            bool Clip(float den, float num)
            {
                if (den == 0f)
                    return num >= 0f;
                float t = num / den;
                if (den < 0f)
                    t0 = Math.Max(t0, t);
                else
                    t1 = Math.Min(t1, t);
                return t0 <= t1;
            }
            return Clip(-d.x, p.x - min.x) && Clip(d.x, max.x - p.x) && Clip(-d.y, p.y - min.y) && Clip(d.y, max.y - p.y);
        }

        private static float Cross(Vector2 a, Vector2 b) => a.x * b.y - a.y * b.x;

        private static bool SegmentsCross(Vector2 a, Vector2 b, Vector2 c, Vector2 d)
        {
            return Cross(d - c, a - c) * Cross(d - c, b - c) <= 0f && Cross(b - a, c - a) * Cross(b - a, d - a) <= 0f
                && Math.Max(a.x, b.x) >= Math.Min(c.x, d.x) && Math.Max(c.x, d.x) >= Math.Min(a.x, b.x)
                && Math.Max(a.y, b.y) >= Math.Min(c.y, d.y) && Math.Max(c.y, d.y) >= Math.Min(a.y, b.y);
        }
    }
}

namespace UnityEngine.UI
{
    /// <summary>
    /// An empty component with no onClick event, unlike Unity's Button.
    /// </summary>
    public class Button : MonoBehaviour
    {
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
    }
}

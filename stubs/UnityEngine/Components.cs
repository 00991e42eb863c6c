// Stand-in for the Unity engine (UnityEngine): renderers, camera, 2D colliders, particles, text mesh and assets (sprites, textures, materials, text).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        /// <summary>
        /// The getter returns the stored material itself. In Unity, reading material gives an
        /// instanced copy that belongs to this renderer.
        /// </summary>
        public Material material { get; set; }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Color color { get; set; } = Color.white;
        public Sprite sprite { get; set; }
    }

    public sealed class LineRenderer : Renderer
    {
        Vector3[] _positions = new Vector3[2];

        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;

        public int positionCount
        {
            get => _positions.Length;
            set => Array.Resize(ref _positions, Math.Max(0, value));
        }

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= _positions.Length)
            {
                Debug.LogError("LineRenderer.SetPosition index out of bounds!");
                return;
            }
            _positions[index] = position;
        }

        // Old API (Unity 5.x), kept next to the new one.
        public void SetColors(Color start, Color end)
        {
            startColor = start;
            endColor = end;
        }

        public void SetVertexCount(int count) => positionCount = count;
    }

    public sealed class ParticleSystem : Component
    {
        public bool enableEmission { get; set; } = true;
    }

    public sealed class TextMesh : Component
    {
        public string text { get; set; } = "";
    }

    // Orthographic camera: the view is 2 * orthographicSize high, centred on the camera's position.
    public sealed class Camera : Behaviour
    {
        const float NearClipPlane = 0.3f;

        public float orthographicSize { get; set; } = 5f;

        // The first enabled camera tagged "MainCamera" on an active object, else the first enabled camera.
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (var go in EngineHost.AllObjects)
                {
                    if (!go.activeInHierarchy) continue;
                    foreach (var c in go._components)
                    {
                        if (!(c is Camera cam) || cam._destroyed || !cam.enabled) continue;
                        if (go.tag == "MainCamera") return cam;
                        if ((object)first == null) first = cam;
                    }
                }
                // When no enabled camera on an active object is tagged MainCamera, this returns
                // the first enabled camera. Unity returns null in that case.
                return first;
            }
        }

        float HalfHeight => orthographicSize;
        float HalfWidth => orthographicSize * Screen.width / Math.Max(1, Screen.height);

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var local = new Vector3(
                (position.x / Screen.width * 2f - 1f) * HalfWidth,
                (position.y / Screen.height * 2f - 1f) * HalfHeight,
                position.z);
            return Vector3.Add(transform.position, Quaternion.Rotate(transform.rotation, local));
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Rotate(Quaternion.Inverse(transform.rotation), position - transform.position);
            return new Vector3(
                (local.x / HalfWidth + 1f) * 0.5f * Screen.width,
                (local.y / HalfHeight + 1f) * 0.5f * Screen.height,
                local.z);
        }

        public Ray ScreenPointToRay(Vector3 position) =>
            new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, NearClipPlane)), transform.TransformDirection(Vector3.forward));
    }

    // 2D colliders: a shape around the transform's position (scaled by the transform, offset in local space).
    public class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }

        internal Vector2 WorldCenter =>
            transform.TransformPoint(new Vector3(offset.x, offset.y, 0f));

        internal virtual bool ContainsPoint(Vector2 point) => false;

        // World-space bounds used for collider-collider overlap: a circle, or an axis-aligned box.
        internal virtual bool IsCircle => false;
        internal virtual float WorldRadius => 0f;
        internal virtual void WorldBox(out Vector2 min, out Vector2 max) { min = max = WorldCenter; }

        internal bool IsLive => !_destroyed && enabled && (object)_go != null && _go.activeInHierarchy;

        internal static bool Overlap(Collider2D a, Collider2D b)
        {
            if (a.IsCircle && b.IsCircle)
            {
                Vector2 d = a.WorldCenter - b.WorldCenter;
                float r = a.WorldRadius + b.WorldRadius;
                return d.x * d.x + d.y * d.y <= r * r;
            }
            // The box side uses the axis-aligned world bounds from WorldBox, so a rotated box
            // counts as larger than it is. Unity tests the real rotated shape, so it can report no
            // overlap where this reports one.
            if (a.IsCircle || b.IsCircle)
            {
                Collider2D circle = a.IsCircle ? a : b, box = a.IsCircle ? b : a;
                box.WorldBox(out var min, out var max);
                Vector2 c = circle.WorldCenter;
                float dx = c.x - Mathf.Clamp(c.x, min.x, max.x), dy = c.y - Mathf.Clamp(c.y, min.y, max.y);
                return dx * dx + dy * dy <= circle.WorldRadius * circle.WorldRadius;
            }
            // Two boxes are compared by their axis-aligned bounds only. For rotated boxes this can
            // report an overlap that Unity's exact test would not.
            a.WorldBox(out var amin, out var amax);
            b.WorldBox(out var bmin, out var bmax);
            return amin.x <= bmax.x && bmin.x <= amax.x && amin.y <= bmax.y && bmin.y <= amax.y;
        }
    }

    public sealed class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;

        internal override bool IsCircle => true;

        internal override float WorldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
            }
        }

        internal override bool ContainsPoint(Vector2 point)
        {
            Vector2 d = point - WorldCenter;
            return d.x * d.x + d.y * d.y <= WorldRadius * WorldRadius;
        }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1f, 1f);

        internal override bool ContainsPoint(Vector2 point)
        {
            Vector3 local = transform.InverseTransformPoint(point);
            return Math.Abs(local.x - offset.x) <= size.x / 2f && Math.Abs(local.y - offset.y) <= size.y / 2f;
        }

        internal override void WorldBox(out Vector2 min, out Vector2 max)
        {
            min = new Vector2(float.MaxValue, float.MaxValue);
            max = new Vector2(float.MinValue, float.MinValue);
            for (int i = 0; i < 4; i++)
            {
                var corner = new Vector3(offset.x + (i % 2 == 0 ? -1 : 1) * size.x / 2f, offset.y + (i < 2 ? -1 : 1) * size.y / 2f, 0f);
                Vector3 w = transform.TransformPoint(corner);
                min = new Vector2(Math.Min(min.x, w.x), Math.Min(min.y, w.y));
                max = new Vector2(Math.Max(max.x, w.x), Math.Max(max.y, w.y));
            }
        }
    }

    public class Texture : Object
    {
        internal int _width, _height;

        public int width => _width;
        public int height => _height;
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            _width = width;
            _height = height;
        }
    }

    public sealed class Sprite : Object
    {
        internal Texture2D texture;
        internal Rect rect;
        internal Vector2 pivot;

        Sprite() { }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) =>
            new Sprite { texture = texture, rect = rect, pivot = pivot, _name = (object)texture == null ? "" : texture.name };
    }

    public class Material : Object
    {
        internal Shader shader;

        public Material(Shader shader)
        {
            this.shader = shader;
            _name = (object)shader == null ? "" : shader.name;
        }
    }

    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> Shaders = new Dictionary<string, Shader>();

        Shader() { }

        public static Shader Find(string name)
        {
            lock (Shaders)
            {
                // An unknown name creates and caches a new Shader instead of failing. Unity's
                // Shader.Find returns null for a shader it cannot find.
                if (!Shaders.TryGetValue(name ?? "", out var shader))
                    Shaders[name ?? ""] = shader = new Shader { _name = name ?? "" };
                return shader;
            }
        }
    }

    public class TextAsset : Object
    {
        readonly string _text;

        internal TextAsset(string text) { _text = text ?? ""; }

        public string text => _text;
    }
}

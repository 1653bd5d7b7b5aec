// Stand-in for Unity's rendering: renderers, materials, shaders, textures, sprites, lights, cloth, meshes, fonts (state only, nothing is drawn).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        static readonly List<string> sortingLayers = new List<string> { "Default" };
        Material[] shared;
        bool instanced;

        public bool enabled = true;
        public int sortingOrder;
        public int sortingLayerID;
        public bool receiveShadows;
        public Rendering.ShadowCastingMode shadowCastingMode;

        public string sortingLayerName
        {
            get { return sortingLayerID >= 0 && sortingLayerID < sortingLayers.Count ? sortingLayers[sortingLayerID] : ""; }
            set
            {
                int id = sortingLayers.IndexOf(value ?? "");
                if (id < 0) { sortingLayers.Add(value ?? ""); id = sortingLayers.Count - 1; }
                sortingLayerID = id;
            }
        }

        public Material[] sharedMaterials
        {
            get { return shared ??= new[] { new Material(Shader.Find(DefaultShader)) }; }
            set { shared = value; instanced = false; }
        }

        // Like Unity, the first access to material(s) gives this renderer its own copies.
        public Material[] materials
        {
            get
            {
                if (!instanced)
                {
                    var src = sharedMaterials;
                    shared = new Material[src.Length];
                    // The copies keep the source material's name unchanged in this stub, unlike
                    // Unity, which appends " (Instance)" to the name of each material it
                    // instantiates for a renderer.
                    for (int i = 0; i < src.Length; i++) shared[i] = src[i] == null ? null : new Material(src[i]);
                    instanced = true;
                }
                return shared;
            }
            set { shared = value; instanced = true; }
        }

        public Material material
        {
            get { var m = materials; return m.Length > 0 ? m[0] : null; }
            set { materials = new[] { value }; }
        }

        internal virtual string DefaultShader => "Standard";

        /// <summary>
        /// This base gives a zero-size box at the transform's position, unlike Unity, where a
        /// MeshRenderer's bounds enclose its mesh in world space.
        /// </summary>
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX, flipY;

        internal override string DefaultShader => "Sprites/Default";

        // World AABB of the sprite's local rectangle through the transform.
        public override Bounds bounds
        {
            get
            {
                if (sprite == null) return base.bounds;
                Bounds b = sprite.bounds;
                Vector3 min = b.center - b.extents, max = b.center + b.extents;
                Vector3 lo = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), hi = -lo;
                for (int i = 0; i < 4; i++)
                {
                    Vector3 p = transform.TransformPoint(new Vector3((i & 1) == 0 ? min.x : max.x, (i & 2) == 0 ? min.y : max.y, 0));
                    lo = new Vector3(Mathf.Min(lo.x, p.x), Mathf.Min(lo.y, p.y), Mathf.Min(lo.z, p.z));
                    hi = new Vector3(Mathf.Max(hi.x, p.x), Mathf.Max(hi.y, p.y), Mathf.Max(hi.z, p.z));
                }
                return new Bounds((lo + hi) * 0.5f, hi - lo);
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer { }

    public sealed class LensFlare : Behaviour { }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> loaded = new Dictionary<string, Shader>();

        /// <summary>
        /// This is true unless code sets it, unlike Unity, which reports whether the shader can run
        /// on the current graphics hardware.
        /// </summary>
        public bool isSupported = true;

        internal Shader() { }

        /// <summary>
        /// Any name, known or not, gives a shader that is cached by that name, unlike Unity, which
        /// returns null when no shader with that name exists.
        /// </summary>
        public static Shader Find(string name)
        {
            if (!loaded.TryGetValue(name, out var s) || s == null) loaded[name] = s = new Shader { name = name };
            return s;
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

        public Shader shader;
        public Color color = Color.white;

        public Material(Shader shader) { this.shader = shader; }

        public Material(Material source)
        {
            shader = source.shader;
            color = source.color;
            name = source.name;
            foreach (var kv in source.textures) textures[kv.Key] = kv.Value;
            foreach (var kv in source.offsets) offsets[kv.Key] = kv.Value;
        }

        public void SetTexture(string propertyName, Texture texture) { textures[propertyName] = texture; }
        public void SetTextureOffset(string propertyName, Vector2 offset) { offsets[propertyName] = offset; }
        public Vector2 GetTextureOffset(string propertyName) { return offsets.TryGetValue(propertyName, out var o) ? o : Vector2.zero; }
    }

    public class Texture : Object
    {
        internal int w, h;
        public int width => w;
        public int height => h;
    }

    public class Texture2D : Texture
    {
        Color[] pixels;

        public Texture2D(int width, int height)
        {
            w = Math.Max(1, width);
            h = Math.Max(1, height);
            pixels = new Color[w * h];
        }

        // Coordinates outside the texture repeat, as with the default wrap mode.
        int Index(int x, int y) { return ((y % h + h) % h) * w + ((x % w + w) % w); }

        public void SetPixel(int x, int y, Color color) { pixels[Index(x, y)] = color; }
        public Color[] GetPixels() { return (Color[])pixels.Clone(); }

        public void SetPixels(Color[] colors)
        {
            if (colors == null || colors.Length != pixels.Length)
                throw new ArgumentException("SetPixels: array size must be width*height");
            Array.Copy(colors, pixels, pixels.Length);
        }

        // Uploads to the GPU in Unity; the pixels already are the state here.
        public void Apply() { }
    }

    public class RenderTexture : Texture
    {
        static readonly List<RenderTexture> pool = new List<RenderTexture>();
        public int depth;

        internal RenderTexture(int width, int height, int depth) { w = width; h = height; this.depth = depth; }

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0)
        {
            int i = pool.FindIndex(t => t.w == width && t.h == height && t.depth == depthBuffer);
            if (i < 0) return new RenderTexture(width, height, depthBuffer);
            var rt = pool[i];
            pool.RemoveAt(i);
            return rt;
        }

        public static void ReleaseTemporary(RenderTexture temp)
        {
            if (temp != null && !pool.Contains(temp)) pool.Add(temp);
        }
    }

    // Nothing is drawn: blits do no work.
    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
        public static void BlitMultiTap(Texture source, RenderTexture dest, Material mat, params Vector2[] offsets) { }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }

        // Blank placeholder: 1 x 1 unit, centred pivot.
        internal Sprite() : this(new Texture2D(100, 100), new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f), 100f) { }

        Sprite(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            this.texture = texture;
            this.rect = rect;
            this.pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
            this.pixelsPerUnit = pixelsPerUnit;
        }

        // Local bounds in units, the pivot at the origin.
        public Bounds bounds
        {
            get
            {
                var size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0);
                var center = new Vector3((rect.width / 2 - pivot.x) / pixelsPerUnit, (rect.height / 2 - pivot.y) / pixelsPerUnit, 0);
                return new Bounds(center, size);
            }
        }
    }

    public class Font : Object
    {
        internal Font() { }
    }

    public enum LightType { Spot, Directional, Point, Area }

    public sealed class Light : Behaviour
    {
        public LightType type = LightType.Point;
        public float intensity = 1f;
        public Color color = Color.white;
        public float range = 10f;
        public float spotAngle = 30f;
    }

    public struct ClothSphereColliderPair { }

    public sealed class Cloth : Component
    {
        public ClothSphereColliderPair[] sphereColliders = new ClothSphereColliderPair[0];
        public Vector3 externalAcceleration;
        public Vector3 randomAcceleration;
    }

    public sealed class Mesh : Object
    {
        Vector3[] verts = new Vector3[0], norms = new Vector3[0];

        public Mesh() { }

        internal Mesh(Mesh source) { verts = source.verts; norms = source.norms; name = source.name; }

        // Like Unity, the getters hand out copies; assigning replaces the data.
        public Vector3[] vertices { get { return (Vector3[])verts.Clone(); } set { verts = (Vector3[])(value ?? new Vector3[0]).Clone(); } }
        public Vector3[] normals { get { return (Vector3[])norms.Clone(); } set { norms = (Vector3[])(value ?? new Vector3[0]).Clone(); } }
    }

    public sealed class MeshFilter : Component
    {
        Mesh shared;
        bool instanced;

        // The first access gives this filter its own copy of the shared mesh.
        public Mesh mesh
        {
            get
            {
                // The copy keeps the source mesh's name unchanged, unlike Unity, which adds "
                // Instance" to the name of a mesh it instantiates for a filter.
                if (!instanced) { shared = shared == null ? new Mesh() : new Mesh(shared); instanced = true; }
                return shared;
            }
            set { shared = value; instanced = true; }
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { On = 1 }
}

namespace UnityEngine.Sprites
{
    public static class DataUtility { }
}

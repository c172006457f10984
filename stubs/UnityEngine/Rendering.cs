// Plain stand-in for the Unity engine: rendering objects (Camera, Light, Renderer and its kinds,
// MeshFilter, Mesh, Material, Shader, Texture2D, RenderTexture, Sprite, Canvas, CanvasGroup,
// Graphics, LightProbeGroup). Nothing is drawn; each keeps what is set on it. Material keeps
// its properties in dictionaries; Texture2D keeps its pixels (EncodeToPNG writes a real PNG);
// Camera projects with real perspective and orthographic maths.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    public enum RenderingPath { UsePlayerSettings = -1, VertexLit = 0, Forward = 1, DeferredLighting = 2, DeferredShading = 3 }
    [Flags] public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2, MotionVectors = 4 }
    public enum LightType { Spot, Directional, Point, Area }
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public sealed class Camera : Behaviour
    {
        static Camera s_current;

        public float fieldOfView = 60f;
        public bool orthographic;
        public float orthographicSize = 5f;
        public float nearClipPlane = 0.3f;
        public RenderTexture targetTexture;
        public Rect rect = new Rect(0f, 0f, 1f, 1f);
        public bool allowHDR;
        public bool allowMSAA = true;
        public RenderingPath renderingPath = RenderingPath.UsePlayerSettings;
        public DepthTextureMode depthTextureMode;

        // The first enabled camera tagged MainCamera.
        public static Camera main { get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera")); } }
        // The camera rendering now: outside rendering, as in Unity, none. The setter is the
        // stand-in's own, for a host or test that renders by hand.
        public static Camera current { get { return s_current; } set { s_current = value; } }

        public int pixelWidth { get { return (int)(rect.width * ScreenWidth); } }
        public int pixelHeight { get { return (int)(rect.height * ScreenHeight); } }
        public Rect pixelRect { get { return new Rect(rect.x * ScreenWidth, rect.y * ScreenHeight, pixelWidth, pixelHeight); } }
        public float aspect { get { return pixelHeight == 0 ? 1f : (float)pixelWidth / pixelHeight; } }
        float ScreenWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
        float ScreenHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            if (orthographic)
                return new Vector3(p.x / (2f * orthographicSize * aspect) + 0.5f, p.y / (2f * orthographicSize) + 0.5f, p.z);
            float h = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * 2f;
            float z = p.z == 0f ? 1e-6f : p.z;
            return new Vector3(p.x / (z * h * aspect) + 0.5f, p.y / (z * h) + 0.5f, p.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector3 p;
            if (orthographic)
                p = new Vector3((position.x - 0.5f) * 2f * orthographicSize * aspect, (position.y - 0.5f) * 2f * orthographicSize, position.z);
            else
            {
                float h = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * 2f;
                p = new Vector3((position.x - 0.5f) * position.z * h * aspect, (position.y - 0.5f) * position.z * h, position.z);
            }
            return transform.position + transform.rotation * p;
        }
        public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }
        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z);
        }
        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return new Vector3(r.width == 0f ? 0f : (position.x - r.x) / r.width, r.height == 0f ? 0f : (position.y - r.y) / r.height, position.z);
        }
        public Ray ViewportPointToRay(Vector3 position)
        {
            if (orthographic) return new Ray(ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane)), transform.forward);
            Vector3 far = ViewportToWorldPoint(new Vector3(position.x, position.y, 1f));
            return new Ray(transform.position, far - transform.position);
        }
        public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }

        public void Render() { }
    }

    public sealed class Light : Behaviour
    {
        public LightType type = LightType.Point;
        public Color color = Color.white;
        public float intensity = 1f;
    }

    public class Renderer : Component
    {
        bool m_enabled = true;
        Material[] m_sharedMaterials = new Material[0];
        bool m_instanced;

        public bool enabled { get { return m_enabled; } set { m_enabled = value; } }
        /// <summary>
        /// Always false in this stub, whereas in Unity it is true for a renderer that static
        /// batching has combined.
        /// </summary>
        public bool isPartOfStaticBatch { get { return false; } }
        public UnityEngine.Rendering.ShadowCastingMode shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On;
        public int lightmapIndex = -1;
        public Vector4 lightmapScaleOffset = new Vector4(1f, 1f, 0f, 0f);

        // Reading material or materials gives this renderer its own copies, as in Unity.
        public Material sharedMaterial
        {
            get { return m_sharedMaterials.Length == 0 ? null : m_sharedMaterials[0]; }
            set { if (m_sharedMaterials.Length == 0) m_sharedMaterials = new Material[1]; m_sharedMaterials[0] = value; }
        }
        public Material[] sharedMaterials { get { return (Material[])m_sharedMaterials.Clone(); } set { m_sharedMaterials = value == null ? new Material[0] : (Material[])value.Clone(); m_instanced = false; } }
        public Material material
        {
            get { Instance(); return sharedMaterial; }
            set { sharedMaterial = value; }
        }
        public Material[] materials
        {
            get { Instance(); return (Material[])m_sharedMaterials.Clone(); }
            set { sharedMaterials = value; m_instanced = true; }
        }
        void Instance()
        {
            if (m_instanced) return;
            m_instanced = true;
            for (int i = 0; i < m_sharedMaterials.Length; i++)
                if (m_sharedMaterials[i] != null) m_sharedMaterials[i] = new Material(m_sharedMaterials[i]) { name = m_sharedMaterials[i].name + " (Instance)" };
        }

        public Bounds bounds
        {
            get
            {
                var filter = GetComponent<MeshFilter>();
                Mesh mesh = this is SkinnedMeshRenderer ? ((SkinnedMeshRenderer)this).sharedMesh : filter != null ? filter.sharedMesh : null;
                if (mesh == null) return new Bounds(transform.position, Vector3.zero);
                Bounds local = mesh.bounds;
                var world = new Bounds(transform.TransformPoint(local.center), Vector3.zero);
                for (int i = 0; i < 8; i++)
                    world.Encapsulate(transform.TransformPoint(local.center + Vector3.Scale(local.extents, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1))));
                return world;
            }
        }

        internal override Component CloneFor(GameObject owner)
        {
            var copy = (Renderer)base.CloneFor(owner);
            copy.m_sharedMaterials = (Material[])m_sharedMaterials.Clone();
            copy.m_instanced = false;
            return copy;
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;
        public Transform[] bones = new Transform[0];
    }

    public sealed class MeshFilter : Component
    {
        Mesh m_mesh;
        bool m_instanced;
        public Mesh sharedMesh { get { return m_mesh; } set { m_mesh = value; m_instanced = false; } }
    }

    public struct BoneWeight
    {
        public float weight0, weight1, weight2, weight3;
        public int boneIndex0, boneIndex1, boneIndex2, boneIndex3;
    }

    public sealed class Mesh : Object
    {
        Vector3[] m_vertices = new Vector3[0];
        public Vector3[] normals = new Vector3[0];
        public Vector4[] tangents = new Vector4[0];
        public Vector2[] uv = new Vector2[0];
        public Vector2[] uv2 = new Vector2[0];
        public Vector2[] uv3 = new Vector2[0];
        public Color[] colors = new Color[0];
        List<int[]> m_subMeshes = new List<int[]> { new int[0] };
        public Matrix4x4[] bindposes = new Matrix4x4[0];
        public BoneWeight[] boneWeights = new BoneWeight[0];
        public Bounds bounds;

        public Vector3[] vertices { get { return (Vector3[])m_vertices.Clone(); } set { m_vertices = value == null ? new Vector3[0] : (Vector3[])value.Clone(); } }
        public int vertexCount { get { return m_vertices.Length; } }

        // triangles are those of all sub-meshes; setting them makes one sub-mesh.
        public int[] triangles
        {
            get { return m_subMeshes.SelectMany(t => t).ToArray(); }
            // Setting triangles leaves bounds unchanged and checks no index against vertexCount,
            // unlike Unity, which rejects out-of-range indices and recalculates bounds on
            // assignment.
            set { m_subMeshes = new List<int[]> { value == null ? new int[0] : (int[])value.Clone() }; }
        }
        public int subMeshCount
        {
            get { return m_subMeshes.Count; }
            set { while (m_subMeshes.Count < value) m_subMeshes.Add(new int[0]); if (value >= 1) m_subMeshes.RemoveRange(value, m_subMeshes.Count - value); }
        }
        public int[] GetTriangles(int submesh) { return (int[])m_subMeshes[submesh].Clone(); }
        public void SetTriangles(int[] triangles, int submesh) { m_subMeshes[submesh] = (int[])triangles.Clone(); }

        internal override Object CloneObject()
        {
            var copy = (Mesh)base.CloneObject();
            copy.m_vertices = (Vector3[])m_vertices.Clone();
            copy.m_subMeshes = m_subMeshes.Select(t => (int[])t.Clone()).ToList();
            copy.normals = (Vector3[])normals.Clone(); copy.tangents = (Vector4[])tangents.Clone();
            copy.uv = (Vector2[])uv.Clone(); copy.uv2 = (Vector2[])uv2.Clone(); copy.uv3 = (Vector2[])uv3.Clone();
            copy.colors = (Color[])colors.Clone(); copy.bindposes = (Matrix4x4[])bindposes.Clone(); copy.boneWeights = (BoneWeight[])boneWeights.Clone();
            return copy;
        }

        public void Clear()
        {
            m_vertices = new Vector3[0]; normals = new Vector3[0]; tangents = new Vector4[0]; uv = new Vector2[0]; uv2 = new Vector2[0];
            colors = new Color[0]; triangles = new int[0]; boneWeights = new BoneWeight[0]; uv3 = new Vector2[0];
        }
        public void RecalculateBounds()
        {
            if (m_vertices.Length == 0) { bounds = new Bounds(); return; }
            var b = new Bounds(m_vertices[0], Vector3.zero);
            foreach (Vector3 v in m_vertices) b.Encapsulate(v);
            bounds = b;
        }
        public void RecalculateNormals()
        {
            var n = new Vector3[m_vertices.Length];
            int[] triangles = this.triangles;
            for (int i = 0; i + 2 < triangles.Length; i += 3)
            {
                Vector3 face = Vector3.Cross(m_vertices[triangles[i + 1]] - m_vertices[triangles[i]], m_vertices[triangles[i + 2]] - m_vertices[triangles[i]]);
                for (int k = 0; k < 3; k++) n[triangles[i + k]] += face;
            }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            normals = n;
        }
    }

    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();

        // Any shader name is found: there are no shader files to miss.
        public static Shader Find(string name)
        {
            Shader shader;
            // Unity returns null for a shader it cannot find, but here an unknown name creates a
            // new Shader under that name and caches it.
            if (!s_shaders.TryGetValue(name, out shader)) s_shaders[name] = shader = new Shader { name = name };
            return shader;
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> m_floats = new Dictionary<string, float>();
        readonly Dictionary<string, Color> m_colors = new Dictionary<string, Color>();
        readonly Dictionary<string, Vector4> m_vectors = new Dictionary<string, Vector4>();
        readonly Dictionary<string, Texture> m_textures = new Dictionary<string, Texture>();
        readonly Dictionary<string, Vector2> m_offsets = new Dictionary<string, Vector2>();
        readonly Dictionary<string, Vector2> m_scales = new Dictionary<string, Vector2>();
        readonly HashSet<string> m_keywords = new HashSet<string>();

        public Shader shader;
        public int renderQueue = -1;

        public Material(Shader shader) { this.shader = shader; name = shader == null ? "" : shader.name; }
        public Material(Material source) { name = source.name; CopyPropertiesFromMaterial(source); }

        internal override Object CloneObject() { return new Material(this); }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }

        /// <summary>
        /// True only for names already set as a float, color, vector or texture (offsets and scales
        /// do not count), unlike Unity, which asks whether the material's shader declares the
        /// property.
        /// </summary>
        public bool HasProperty(string name) { return m_floats.ContainsKey(name) || m_colors.ContainsKey(name) || m_vectors.ContainsKey(name) || m_textures.ContainsKey(name); }

        public void SetFloat(string name, float value) { m_floats[name] = value; }
        public float GetFloat(string name) { float v; return m_floats.TryGetValue(name, out v) ? v : 0f; }
        public void SetInt(string name, int value) { SetFloat(name, value); }
        public int GetInt(string name) { return (int)GetFloat(name); }
        public void SetColor(string name, Color value) { m_colors[name] = value; }
        public Color GetColor(string name) { Color v; return m_colors.TryGetValue(name, out v) ? v : new Color(0f, 0f, 0f, 0f); }
        public void SetVector(string name, Vector4 value) { m_vectors[name] = value; }
        public void SetTexture(string name, Texture value) { m_textures[name] = value; }
        public Texture GetTexture(string name) { Texture v; return m_textures.TryGetValue(name, out v) ? v : null; }
        public void SetTextureOffset(string name, Vector2 value) { m_offsets[name] = value; }
        public Vector2 GetTextureOffset(string name) { Vector2 v; return m_offsets.TryGetValue(name, out v) ? v : Vector2.zero; }
        public void SetTextureScale(string name, Vector2 value) { m_scales[name] = value; }

        public void EnableKeyword(string keyword) { m_keywords.Add(keyword); }
        public void DisableKeyword(string keyword) { m_keywords.Remove(keyword); }

        public void CopyPropertiesFromMaterial(Material source)
        {
            shader = source.shader; renderQueue = source.renderQueue;
            foreach (var p in source.m_floats) m_floats[p.Key] = p.Value;
            foreach (var p in source.m_colors) m_colors[p.Key] = p.Value;
            foreach (var p in source.m_vectors) m_vectors[p.Key] = p.Value;
            foreach (var p in source.m_textures) m_textures[p.Key] = p.Value;
            foreach (var p in source.m_offsets) m_offsets[p.Key] = p.Value;
            foreach (var p in source.m_scales) m_scales[p.Key] = p.Value;
            foreach (string k in source.m_keywords) m_keywords.Add(k);
        }
    }

    public sealed class Texture2D : Texture
    {
        Color[] m_pixels;
        public TextureFormat format;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        /// <summary>
        /// mipChain is ignored and only the base level is stored, whereas Unity allocates mip
        /// levels when it is true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            base.width = width; base.height = height; this.format = format;
            m_pixels = new Color[width * height];
        }

        /// <summary>
        /// Out-of-range coordinates are always clamped to the edge here, while Unity clamps or
        /// repeats them according to the texture's wrapMode.
        /// </summary>
        public Color GetPixel(int x, int y)
        {
            if (m_pixels.Length == 0) return Color.clear;
            x = Mathf.Clamp(x, 0, width - 1); y = Mathf.Clamp(y, 0, height - 1);
            return m_pixels[y * width + x];
        }
        // Bilinear filtering between the four nearest pixels (pixel centres at half steps), clamped at the edges.
        public Color GetPixelBilinear(float u, float v)
        {
            float x = u * width - 0.5f, y = v * height - 0.5f;
            int x0 = Mathf.FloorToInt(x), y0 = Mathf.FloorToInt(y);
            float fx = x - x0, fy = y - y0;
            Color bottom = Color.LerpUnclamped(GetPixel(x0, y0), GetPixel(x0 + 1, y0), fx);
            Color top = Color.LerpUnclamped(GetPixel(x0, y0 + 1), GetPixel(x0 + 1, y0 + 1), fx);
            return Color.LerpUnclamped(bottom, top, fy);
        }
        public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < width && y < height) m_pixels[y * width + x] = color; }
        public void Apply() { }

        // A real PNG file of the pixels (8-bit RGBA, rows from the top as PNG stores them).
        public byte[] EncodeToPNG()
        {
            var raw = new MemoryStream();
            for (int y = height - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < width; x++)
                {
                    Color32 c = GetPixel(x, y);
                    raw.WriteByte(c.r); raw.WriteByte(c.g); raw.WriteByte(c.b); raw.WriteByte(c.a);
                }
            }
            var packed = new MemoryStream();
            using (var z = new ZLibStream(packed, CompressionLevel.Optimal, true)) raw.WriteTo(z);
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            var header = new MemoryStream();
            WriteInt(header, width); WriteInt(header, height);
            header.Write(new byte[] { 8, 6, 0, 0, 0 }, 0, 5);
            Chunk(png, "IHDR", header.ToArray());
            Chunk(png, "IDAT", packed.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }
        static void WriteInt(Stream s, int v) { s.WriteByte((byte)(v >> 24)); s.WriteByte((byte)(v >> 16)); s.WriteByte((byte)(v >> 8)); s.WriteByte((byte)v); }
        static void Chunk(Stream s, string type, byte[] data)
        {
            WriteInt(s, data.Length);
            byte[] body = System.Text.Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            s.Write(body, 0, body.Length);
            uint crc = 0xFFFFFFFF;
            foreach (byte b in body)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            WriteInt(s, (int)~crc);
        }
    }

    public sealed class RenderTexture : Texture
    {
    }

    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }
        public Bounds bounds { get { return new Bounds(new Vector3((rect.width / 2f - pivot.x) / pixelsPerUnit, (rect.height / 2f - pivot.y) / pixelsPerUnit, 0f), new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f)); } }
    }

    public sealed class Canvas : Behaviour
    {
        public Camera worldCamera;
        public bool pixelPerfect;
        public static void ForceUpdateCanvases() { }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
    }

    public sealed class LightProbeGroup : Behaviour
    {
        public Vector3[] probePositions = new Vector3[0];
    }
}

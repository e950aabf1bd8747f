// Stand-in for the Unity engine: cameras, renderers, materials, textures, sprites, meshes, lights, shader globals and fog as plain data; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        internal static readonly List<Camera> all = new List<Camera>();
        static Camera() { Host.OnReset(all.Clear); }
        public Camera() { all.Add(this); }

        public float fieldOfView = 60;
        /// <summary>
        /// Read-only here, and always the screen's width over its height; Unity's Camera.aspect can
        /// also be set.
        /// </summary>
        public float aspect { get { return (float)Screen.width / Screen.height; } }

        // The first enabled camera on an active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (var c in all)
                    if (!c.destroyed && c.enabled && c.gameObject.activeInHierarchy && c.gameObject.tag == "MainCamera") return c;
                return null;
            }
        }

        // Perspective projection: x, y in 0..1 across the view (vertical fieldOfView, aspect of the
        // screen), z the distance in world units in front of the camera.
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float h = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * p.z;
            return new Vector3(0.5f + 0.5f * p.x / (h * aspect), 0.5f + 0.5f * p.y / h, p.z);
        }
    }

    public class Renderer : Component
    {
        [SerializeField] Material m_Material;
        Material instance;

        public Material sharedMaterial { get { return m_Material; } set { m_Material = value; } }

        // Reading it gives this renderer its own copy of the shared material, once.
        public Material material
        {
            get
            {
                if (m_Material != null && !ReferenceEquals(m_Material, instance))
                    m_Material = instance = new Material(m_Material) { name = m_Material.name + " (Instance)" };
                return m_Material;
            }
            set { m_Material = value; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        static readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        static readonly Dictionary<int, Vector4> vectors = new Dictionary<int, Vector4>();
        static readonly Dictionary<int, Color> colors = new Dictionary<int, Color>();
        static Shader() { Host.OnReset(() => { floats.Clear(); vectors.Clear(); colors.Clear(); }); }
        Shader() { }

        /// <summary>
        /// Any name gives a shader, made on its first request and returned again for later ones;
        /// Unity returns null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name)
        {
            Shader s;
            if (!shaders.TryGetValue(name, out s)) shaders[name] = s = new Shader { name = name };
            return s;
        }

        public static int PropertyToID(string name)
        {
            int id;
            if (!ids.TryGetValue(name, out id)) ids[name] = id = ids.Count + 1;
            return id;
        }

        public static void SetGlobalFloat(int nameID, float value) { floats[nameID] = value; }
        public static void SetGlobalVector(int nameID, Vector4 value) { vectors[nameID] = value; }
        public static void SetGlobalColor(int nameID, Color value) { colors[nameID] = value; }
        public static float GetGlobalFloat(int nameID) { float v; floats.TryGetValue(nameID, out v); return v; }
        public static Color GetGlobalColor(int nameID) { Color v; colors.TryGetValue(nameID, out v); return v; }
        public static float GetGlobalFloat(string name) { return GetGlobalFloat(PropertyToID(name)); }
        public static Color GetGlobalColor(string name) { return GetGlobalColor(PropertyToID(name)); }
    }

    public class Material : Object
    {
        public Shader shader;
        public Color color = Color.white;
        public Texture mainTexture;

        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            name = source.name; shader = source.shader; color = source.color; mainTexture = source.mainTexture;
        }
    }

    public class Texture : Object { }

    // Blank: nothing is drawn, so no pixels or size are kept.
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { }
    }

    // Blank and named: the scenes make them with Sprite.Blank(name).
    public class Sprite : Object
    {
        Sprite() { }
        public static Sprite Blank(string name) { return new Sprite { name = name }; }
    }

    public class Mesh : Object
    {
        public Bounds bounds;
    }

    public class MeshFilter : Component
    {
        [SerializeField] Mesh m_Mesh;
        Mesh instance;

        public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }

        // Reading it gives this filter its own copy of the shared mesh, once.
        public Mesh mesh
        {
            get
            {
                if (m_Mesh != null && !ReferenceEquals(m_Mesh, instance))
                    m_Mesh = instance = new Mesh { name = m_Mesh.name + " Instance", bounds = m_Mesh.bounds };
                return m_Mesh;
            }
            set { m_Mesh = value; }
        }
    }

    public class Light : Behaviour
    {
        public Color color = Color.white;
    }

    public static class RenderSettings
    {
        public static bool fog;
        public static float fogStartDistance, fogEndDistance;

        static RenderSettings() { Host.OnReset(Reset); Reset(); }
        static void Reset() { fog = false; fogStartDistance = 0; fogEndDistance = 300; }
    }
}

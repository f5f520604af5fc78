// Stand-in for the Unity engine: lights, renderers, materials, meshes and cameras as plain state.
// Nothing is drawn; the scene's text picture shows their state instead.
namespace UnityEngine
{
    public enum LightType
    {
        Spot
    }

    public enum LightRenderMode
    {
        ForcePixel
    }

    public enum PrimitiveType
    {
        Cylinder,
        Cube
    }

    public class Light : Behaviour
    {
        public LightType type;
        public Color color = new Color(1f, 1f, 1f);
        public float intensity = 1f;
        public float range = 10f;
        public float spotAngle = 30f;
        public Texture cookie;
        public LightRenderMode renderMode;

        internal override string Describe() =>
            $"Light {(enabled ? "on" : "off")} color {color} intensity {Mathf.Text(intensity)} range {Mathf.Text(range)} spotAngle {Mathf.Text(spotAngle)} cookie {(cookie == null ? "none" : cookie.name)}";
    }

    public class Renderer : Component
    {
        private Material[] shared = new Material[0];
        private bool ownMaterial;

        public bool enabled = true;

        // Shared materials: several renderers may hold the same ones.
        public Material[] materials
        {
            // This stub hands out the shared array itself. In Unity, the materials getter returns
            // a new array of per-renderer material copies.
            get => shared;
            set
            {
                shared = (Material[])value.Clone();
                ownMaterial = false;
            }
        }

        // The renderer's own copy of its first material, made on first use.
        public Material material
        {
            get
            {
                if (!ownMaterial)
                {
                    Material first = shared.Length > 0 ? shared[0] : null;
                    // The copy keeps its source's name here. Unity appends " (Instance)" to the
                    // name of the material it makes for the renderer.
                    material = first == null ? new Material() : new Material(first);
                }
                return shared[0];
            }
            set
            {
                shared = shared.Length > 0 ? (Material[])shared.Clone() : new Material[1];
                shared[0] = value;
                ownMaterial = true;
            }
        }

        internal override Component Copy()
        {
            Renderer copy = (Renderer)base.Copy();
            copy.shared = (Material[])shared.Clone();
            copy.ownMaterial = false;
            return copy;
        }

        internal override string Describe() =>
            $"{GetType().Name} {(enabled ? "on" : "off")} color {(shared.Length > 0 && shared[0] != null ? shared[0].color.ToString() : "none")}";
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Material : Object
    {
        public Color color = new Color(1f, 1f, 1f);

        public Material()
        {
        }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
        }

        public Material(Shader shader)
        {
            name = shader.name;
        }
    }

    public class Texture : Object
    {
    }

    public class Shader : Object
    {
        // The stand-in draws nothing and so has no shaders.
        public static Shader Find(string name) => null;
    }

    public class Mesh : Object
    {
        public Vector3[] vertices;
        public int[] triangles;
        public Color32[] colors32;
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class Camera : Behaviour
    {
    }
}

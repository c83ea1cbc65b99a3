// Stand-in for UnityEngine renderers, materials, textures, sprites, lights, RenderSettings, QualitySettings (Unity engine): state only.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] shared = new Material[0];
        [NonSerialized] bool instanced; // material(s) were read once, so this renderer holds its own copies (as in Unity)
        public Material[] sharedMaterials { get => (Material[])shared.Clone(); set { shared = (Material[])value.Clone(); instanced = false; } }
        public Material[] materials
        {
            get
            {
                // Any read of material or materials copies every shared material at once, and a
                // later sharedMaterials assignment clears the flag so the next read copies again.
                if (!instanced) { shared = shared.Select(m => m == null ? null : new Material(m)).ToArray(); instanced = true; }
                return (Material[])shared.Clone();
            }
            set => sharedMaterials = value; // the next read makes this renderer's own copies again
        }
        public Material material
        {
            get => materials.FirstOrDefault();
            set { var m = sharedMaterials; if (m.Length == 0) m = new Material[1]; m[0] = value; sharedMaterials = m; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public Transform[] bones { get; set; } = new Transform[0];
        public Transform rootBone { get; set; }
    }

    public sealed class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[2];
        public void SetPosition(int index, Vector3 position) => positions[index] = position;
        public float widthMultiplier { get; set; } = 1f;
        public Color endColor { get; set; } = Color.white;
        public int numCapVertices { get; set; }
    }

    public sealed class Shader : Object
    {
        /// <summary>
        /// Every call gives a new Shader with the given name, even for a name that matches no
        /// shader; Unity returns null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        Dictionary<string, object> props = new Dictionary<string, object>();
        public Shader shader { get; set; }
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { name = source.name; shader = source.shader; props = new Dictionary<string, object>(source.props); }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Vector2 mainTextureOffset { get => props.TryGetValue("_MainTex_ST", out object o) ? (Vector2)o : Vector2.zero; set => props["_MainTex_ST"] = value; }
        public void SetColor(string name, Color value) => props[name] = value;
        public Color GetColor(string name) => props.TryGetValue(name, out object v) && v is Color c ? c : Color.white;
        public void SetFloat(string name, float value) => props[name] = value;
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class RenderTexture : Texture
    {
        public int depth { get; set; }
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }
    }

    public sealed class Sprite : Object
    {
        public Rect rect { get; private set; }
        public Texture2D texture { get; private set; }
        public Vector2 pivot { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect, pivot = pivot };
    }

    public sealed class Light : Behaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public sealed class RenderSettings : Object
    {
        public static Color ambientLight { get; set; }
        public static Color fogColor { get; set; }
        public static bool fog { get; set; }
        public static Material skybox { get; set; }
        static RenderSettings() { StandIn.EngineLoop.Resetting += Reset; Reset(); }
        static void Reset() { ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f); fogColor = Color.gray; fog = false; skybox = new Material((Shader)null) { name = "Default-Skybox" }; }
    }

    public enum AnisotropicFiltering { Disable = 0, Enable = 1, ForceEnable = 2 }
    public enum ShadowQuality { Disable = 0, HardOnly = 1, All = 2 }
    public enum ShadowResolution { Low = 0, Medium = 1, High = 2, VeryHigh = 3 }

    public sealed class QualitySettings : Object
    {
        public static AnisotropicFiltering anisotropicFiltering { get; set; }
        public static ShadowQuality shadows { get; set; }
        public static ShadowResolution shadowResolution { get; set; }
        public static bool softParticles { get; set; }
        public static float shadowDistance { get; set; }
        public static int antiAliasing { get; set; }
        public static int masterTextureLimit { get; set; }
        public static int vSyncCount { get; set; }
        static QualitySettings() { StandIn.EngineLoop.Resetting += Reset; Reset(); }
        static void Reset()
        {
            anisotropicFiltering = AnisotropicFiltering.Enable; shadows = ShadowQuality.All; shadowResolution = ShadowResolution.Medium;
            softParticles = true; shadowDistance = 40f; antiAliasing = 0; masterTextureLimit = 0; vSyncCount = 1;
        }
    }
}

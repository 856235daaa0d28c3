// Stand-in for the Unity engine (UnityEngine): renderers, materials, textures, cameras, particle
// systems, quality settings, screen, GUI and gizmos. Nothing is drawn; the values are kept (GUI
// keeps what was boxed last frame).
using System;

namespace UnityEngine
{
    public class Texture : Object { }

    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;
        public Material() { }
        public Material(Material source) { name = source.name; color = source.color; mainTexture = source.mainTexture; }
        public void SetColor(string propertyName, Color value) { if (propertyName == "_Color") color = value; }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        Material[] mats = new Material[0];
        /// <summary>Set once `material` has made this renderer's own copy (not copied by Instantiate: a clone makes its own).</summary>
        [NonSerialized] bool instanced;

        public Material sharedMaterial { get => mats.Length > 0 ? mats[0] : null; set => mats = new[] { value }; }
        /// <summary>A copy of the array; setting it assigns those materials.</summary>
        public Material[] materials { get => (Material[])mats.Clone(); set { mats = (Material[])value.Clone(); instanced = false; } }
        /// <summary>The first material; on first use it is replaced by this renderer's own copy, as in Unity.</summary>
        public Material material
        {
            get
            {
                if (mats.Length == 0 || mats[0] == null) return null;
                if (!instanced) { mats = (Material[])mats.Clone(); mats[0] = new Material(mats[0]) { name = mats[0].name + " (Instance)" }; instanced = true; }
                return mats[0];
            }
            set { sharedMaterial = value; instanced = true; }
        }
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }

    public class Camera : Behaviour { }

    public class ParticleSystem : Component
    {
        [NonSerialized] bool playing;
        public void Play() { playing = true; }
        public void Stop() { playing = false; }
        public bool isPlaying => playing;
    }

    public static class QualitySettings
    {
        static int level = 5;
        public static string[] names => new[] { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };
        public static int masterTextureLimit { get; set; }
        public static int maximumLODLevel { get; set; }
        public static float resolutionScalingFixedDPIFactor { get; set; } = 1f;
        public static int GetQualityLevel() => level;
        public static void SetQualityLevel(int index) => level = Math.Clamp(index, 0, names.Length - 1);
    }

    public static class Screen
    {
        public static int width => 1280;
        public static int height => 720;
    }

    public static class GUI
    {
        static System.Collections.Generic.List<Texture> shown = new System.Collections.Generic.List<Texture>(), boxed = new System.Collections.Generic.List<Texture>();
        /// <summary>The textures boxed in the last frame's OnGUI (the screen, for the host and tests).</summary>
        public static System.Collections.Generic.IReadOnlyList<Texture> Shown => shown;
        /// <summary>Called by the frame loop after OnGUI: writes to standard output each texture that appears on or leaves the screen.</summary>
        internal static void EndFrame()
        {
            foreach (Texture t in boxed) if (!shown.Contains(t)) Console.WriteLine("Screen shows " + t?.name);
            foreach (Texture t in shown) if (!boxed.Contains(t)) Console.WriteLine("Screen hides " + t?.name);
            shown = boxed;
            boxed = new System.Collections.Generic.List<Texture>();
        }
        public static void Box(Rect position, Texture image) { boxed.Add(image); }
        public static void Box(Rect position, string text) { }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawSphere(Vector3 center, float radius) { }
    }
}

// Part of the plain Unity stand-in (not Unity's code): stands in for Unity's renderer components (Renderer,
// MeshRenderer, SpriteRenderer, TrailRenderer), ParticleSystem, TextMesh, RenderSettings and the
// UnityEngine.Rendering enums. Plain holders that keep what they are set.
namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material[] mats = new Material[0];

        public bool enabled { get; set; } = true;

        /// <summary>True while the renderer is enabled and its object is active (there is no camera culling).</summary>
        public bool isVisible => enabled && gameObject != null && gameObject.activeInHierarchy;

        public Material sharedMaterial
        {
            get => mats.Length > 0 ? mats[0] : null;
            set { if (mats.Length == 0) mats = new Material[1]; mats[0] = value; }
        }

        public Material[] sharedMaterials
        {
            get => (Material[])mats.Clone();
            set => mats = value == null ? new Material[0] : (Material[])value.Clone();
        }

        /// <summary>This renderer's own copy of its first material, made on first access from the shared one
        /// (named "X (Instance)") as Unity does, then kept. A renderer without material gets a default one.
        /// Setting it puts the given material in place as it is.</summary>
        public Material material
        {
            get
            {
                if (mats.Length == 0) mats = new Material[] { new Material { name = "Default-Material (Instance)", owner = this } };
                return Own(0);
            }
            set => sharedMaterial = value;
        }

        /// <summary>Own copies of every material (made on first access), in a new array each time as in Unity.</summary>
        public Material[] materials
        {
            get
            {
                for (int i = 0; i < mats.Length; i++) Own(i);
                return (Material[])mats.Clone();
            }
        }

        // A clone of a renderer refers to the original's instances, which it then copies for itself, as in Unity.
        private Material Own(int i)
        {
            Material m = mats[i];
            if (m != null && m.owner != this) mats[i] = m = new Material(m) { name = m.name + " (Instance)", owner = this };
            return m;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
    }

    public class TrailRenderer : Renderer
    {
        /// <summary>Removes the trail's points (there are none to draw here).</summary>
        public void Clear() { }
    }

    public class ParticleSystem : Component
    {
        private bool playing;

        /// <summary>True after Play until Stop, while the object is active.</summary>
        public bool isPlaying => playing && gameObject != null && gameObject.activeInHierarchy;

        public void Play(bool withChildren = true)
        {
            playing = true;
            if (withChildren) foreach (ParticleSystem p in Children()) p.playing = true;
        }

        public void Stop(bool withChildren = true)
        {
            playing = false;
            if (withChildren) foreach (ParticleSystem p in Children()) p.playing = false;
        }

        /// <summary>Removes the live particles (nothing to remove here).</summary>
        public void Clear(bool withChildren = true) { }

        private ParticleSystem[] Children()
        {
            ParticleSystem[] all = GetComponentsInChildren<ParticleSystem>(true);
            return System.Array.FindAll(all, p => p != this);
        }
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = string.Empty;
        public Color color { get; set; } = Color.white;
    }

    public static class RenderSettings
    {
        public static Color fogColor { get; set; } = Color.gray;
        public static float fogStartDistance { get; set; }
        public static float fogEndDistance { get; set; } = 300f;
    }
}

namespace UnityEngine.Rendering
{
    public enum BlendMode
    {
        Zero = 0, One = 1, SrcAlpha = 5, OneMinusSrcAlpha = 10
    }

    public enum RenderQueue
    {
        Geometry = 2000, AlphaTest = 2450, Transparent = 3000
    }
}

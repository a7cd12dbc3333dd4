// Part of the plain Unity stand-in (not Unity's code): stands in for the asset classes Shader, Material,
// Texture, Texture2D, Sprite and TextAsset as plain holders. A Material keeps what it is set (floats/ints,
// colours, textures, keywords, override tags, render queue) and gives it back; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        private static readonly Dictionary<string, Shader> known = new Dictionary<string, Shader>();

        private Shader(string name) { this.name = name; }

        /// <summary>The shader of that name (one instance a name; any name is found).</summary>
        public static Shader Find(string name)
        {
            if (name == null) return null;
            lock (known)
            {
                if (!known.TryGetValue(name, out Shader s)) known[name] = s = new Shader(name);
                return s;
            }
        }

        /// <summary>The queue a material of this shader renders in unless it sets its own (Geometry).</summary>
        public int renderQueue => (int)Rendering.RenderQueue.Geometry;
    }

    public class Material : Object
    {
        // Kept in lists of plain entries (not dictionaries) so that Instantiate's field copy keeps them.
        private struct Entry { public string key; public int kind; public float number; public Color color; public Texture texture; public string text; }
        private const int Number = 0, Colour = 1, Tex = 2, Tag = 3;
        private List<Entry> entries = new List<Entry>();
        private List<string> keywords = new List<string>();
        private int customQueue = -1;

        /// <summary>The renderer whose own instance this is (made by its .material / .materials).</summary>
        internal Renderer owner;

        /// <summary>Not in Unity: a "Standard" material, for building materials in code or from a prefab file.</summary>
        public Material() : this(Shader.Find("Standard")) { }

        public Material(Shader shader)
        {
            this.shader = shader;
            SetColor("_Color", Color.white); // the default of the usual "_Color" shader property
        }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            entries = new List<Entry>(source.entries);
            keywords = new List<string>(source.keywords);
            customQueue = source.customQueue;
        }

        public Shader shader { get; set; }

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }

        /// <summary>-1 (the default) means the shader's queue, which the getter then returns.</summary>
        public int renderQueue
        {
            get => customQueue >= 0 ? customQueue : (shader != null ? shader.renderQueue : (int)Rendering.RenderQueue.Geometry);
            set => customQueue = value;
        }

        private int Find(string key, int kind) => entries.FindIndex(e => e.kind == kind && e.key == key);

        private void Put(Entry e)
        {
            int i = Find(e.key, e.kind);
            if (i >= 0) entries[i] = e; else entries.Add(e);
        }

        public float GetFloat(string name) { int i = Find(name, Number); return i >= 0 ? entries[i].number : 0f; }
        public void SetFloat(string name, float value) => Put(new Entry { key = name, kind = Number, number = value });
        public int GetInt(string name) => (int)GetFloat(name);
        public void SetInt(string name, int value) => SetFloat(name, value);
        public Color GetColor(string name) { int i = Find(name, Colour); return i >= 0 ? entries[i].color : Color.clear; }
        public void SetColor(string name, Color value) => Put(new Entry { key = name, kind = Colour, color = value });
        public Texture GetTexture(string name) { int i = Find(name, Tex); return i >= 0 ? entries[i].texture : null; }
        public void SetTexture(string name, Texture value) => Put(new Entry { key = name, kind = Tex, texture = value });

        public void EnableKeyword(string keyword) { if (!keywords.Contains(keyword)) keywords.Add(keyword); }
        public void DisableKeyword(string keyword) => keywords.Remove(keyword);

        public string[] shaderKeywords => keywords.ToArray();

        /// <summary>An empty value removes the override, as in Unity.</summary>
        public void SetOverrideTag(string tag, string value)
        {
            int i = Find(tag, Tag);
            if (i >= 0) entries.RemoveAt(i);
            if (!string.IsNullOrEmpty(value)) entries.Add(new Entry { key = tag, kind = Tag, text = value });
        }

        public string GetTag(string tag, bool searchFallbacks, string defaultValue = "")
        {
            int i = Find(tag, Tag);
            return i >= 0 ? entries[i].text : defaultValue;
        }
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { }
    }

    public class Sprite : Object
    {
    }

    public class TextAsset : Object
    {
        private readonly string m_Text;

        public TextAsset(string text) { m_Text = text ?? string.Empty; }

        public string text => m_Text;
    }
}

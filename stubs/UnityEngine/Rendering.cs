// Plain stand-in of the Unity engine: rendering, written for this project's scripts (not the
// engine's code). A renderer is not rebuilt: renderers, materials, particle systems, lines, lights
// and fog hold the values set and nothing is drawn. Missing art is a blank placeholder.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

    public enum FogMode { Linear = 1, Exponential, ExponentialSquared }

    /// <summary>A shader is art: a named placeholder, one per name.</summary>
    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> byName = new Dictionary<string, Shader>();

        Shader(string name) { this.name = name; }

        public static Shader Find(string name)
        {
            Shader s;
            if (!byName.TryGetValue(name, out s)) byName[name] = s = new Shader(name);
            return s;
        }
    }

    /// <summary>Material properties kept by name: colours and vectors in one table (as the engine
    /// treats them), floats, and per texture its scale (x, y) and offset (z, w).</summary>
    public class Material : Object
    {
        Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
        Dictionary<string, float> floats = new Dictionary<string, float>();
        Dictionary<string, Vector4> textures = new Dictionary<string, Vector4>();

        public Shader shader { get; set; }
        public int renderQueue { get; set; } = 2000;

        /// <summary>A blank material of the shader: white "_Color", "_MainTex" with no offset.</summary>
        public Material(Shader shader)
        {
            this.shader = shader;
            vectors["_Color"] = Color.white;
            textures["_MainTex"] = new Vector4(1f, 1f, 0f, 0f);
        }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            renderQueue = source.renderQueue;
            CopyTables(source);
        }

        void CopyTables(Material source)
        {
            vectors = new Dictionary<string, Vector4>(source.vectors);
            floats = new Dictionary<string, float>(source.floats);
            textures = new Dictionary<string, Vector4>(source.textures);
        }

        internal override Object CloneObject()
        {
            Material m = (Material)MemberwiseClone();
            m.destroyed = false;
            m.CopyTables(this);
            return m;
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Vector2 mainTextureScale
        {
            get { Vector4 st = ST("_MainTex"); return new Vector2(st.x, st.y); }
            set { Vector4 st = ST("_MainTex"); textures["_MainTex"] = new Vector4(value.x, value.y, st.z, st.w); }
        }

        public bool HasProperty(string name) { return vectors.ContainsKey(name) || floats.ContainsKey(name) || textures.ContainsKey(name); }

        public void SetColor(string name, Color value) { vectors[name] = value; }
        public Color GetColor(string name) { Vector4 v; return vectors.TryGetValue(name, out v) ? (Color)v : Color.clear; }
        public void SetVector(string name, Vector4 value) { vectors[name] = value; }
        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) { float f; return floats.TryGetValue(name, out f) ? f : 0f; }
        public void SetTextureOffset(string name, Vector2 offset) { Vector4 st = ST(name); textures[name] = new Vector4(st.x, st.y, offset.x, offset.y); }
        public Vector2 GetTextureOffset(string name) { Vector4 st = ST(name); return new Vector2(st.z, st.w); }

        Vector4 ST(string name) { Vector4 st; return textures.TryGetValue(name, out st) ? st : new Vector4(1f, 1f, 0f, 0f); }

        /// <summary>Sets every colour, vector, float and texture scale/offset to the blend of the two
        /// materials at t (clamped); a property only one of them has takes that one's value.</summary>
        public void Lerp(Material start, Material end, float t)
        {
            t = Mathf.Clamp01(t);
            foreach (string n in start.vectors.Keys.Union(end.vectors.Keys).ToList())
                vectors[n] = Blend(start.vectors, end.vectors, n, t);
            foreach (string n in start.textures.Keys.Union(end.textures.Keys).ToList())
                textures[n] = Blend(start.textures, end.textures, n, t);
            foreach (string n in start.floats.Keys.Union(end.floats.Keys).ToList())
            {
                float a, b;
                bool hasA = start.floats.TryGetValue(n, out a), hasB = end.floats.TryGetValue(n, out b);
                floats[n] = !hasA ? b : !hasB ? a : a + (b - a) * t;
            }
        }

        static Vector4 Blend(Dictionary<string, Vector4> from, Dictionary<string, Vector4> to, string n, float t)
        {
            Vector4 a, b;
            bool hasA = from.TryGetValue(n, out a), hasB = to.TryGetValue(n, out b);
            if (!hasA) return b;
            if (!hasB) return a;
            return new Vector4(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t, a.w + (b.w - a.w) * t);
        }
    }

    /// <summary>Art placeholders: they carry a name (and a text asset its text).</summary>
    public sealed class Sprite : Object
    {
        /// <summary>Stand-in-only: sprites are art; the host makes a named placeholder.</summary>
        public Sprite(string name = "") { this.name = name; }
    }

    public sealed class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
    }

    public class TextAsset : Object
    {
        readonly string content;

        /// <summary>Stand-in-only way to make the asset with its text.</summary>
        public TextAsset(string text) { content = text ?? ""; }
        public string text { get { return content; } }
        public override string ToString() { return content; }
    }

    public static class RenderSettings
    {
        public static bool fog;
        public static FogMode fogMode;
        public static float fogStartDistance, fogEndDistance;

        static RenderSettings() { Reset(); }

        internal static void Reset()
        {
            fog = false;
            fogMode = FogMode.ExponentialSquared;
            fogStartDistance = 0f;
            fogEndDistance = 300f;
        }
    }

    /// <summary>A renderer holds its materials. <c>material</c>/<c>materials</c> give this
    /// renderer's own copies, made on first access from the shared ones (a renderer with no
    /// material gets a blank one); <c>sharedMaterial(s)</c> are the assets as assigned.</summary>
    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] Material[] m_Materials = new Material[0];
        [SerializeField] int m_SortingOrder;
        [SerializeField] string m_SortingLayerName = "Default";
        readonly List<Material> owned = new List<Material>();

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }
        public string sortingLayerName { get { return m_SortingLayerName; } set { m_SortingLayerName = value; } }

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set
            {
                if (m_Materials.Length == 0) m_Materials = new Material[1];
                m_Materials[0] = value;
            }
        }
        public Material[] sharedMaterials
        {
            get { return (Material[])m_Materials.Clone(); }
            set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); }
        }

        public Material material
        {
            get
            {
                if (m_Materials.Length == 0) m_Materials = new Material[1];
                return Own(0);
            }
            set { sharedMaterial = value; if (value != null && !IsOwned(value)) owned.Add(value); }
        }
        public Material[] materials
        {
            get
            {
                for (int i = 0; i < m_Materials.Length; i++) Own(i);
                return (Material[])m_Materials.Clone();
            }
            set
            {
                sharedMaterials = value;
                foreach (Material m in m_Materials) if (m != null && !IsOwned(m)) owned.Add(m);
            }
        }

        bool IsOwned(Material m) { return owned.Any(o => ReferenceEquals(o, m)); }

        Material Own(int i)
        {
            Material m = m_Materials[i];
            if (!ReferenceEquals(m, null) && IsOwned(m)) return m;
            Material copy = m != null ? new Material(m) : new Material(Shader.Find("Diffuse"));
            copy.name = (m != null ? m.name : "Default-Material") + " (Instance)";
            owned.Add(copy);
            return m_Materials[i] = copy;
        }
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }
    public class ParticleSystemRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] Color m_Color = Color.white;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public Color color { get { return m_Color; } set { m_Color = value; } }
    }

    /// <summary>Keeps its points (two at first, as in the engine); <c>positions</c> lets the host
    /// read them.</summary>
    public class LineRenderer : Renderer
    {
        [SerializeField] List<Vector3> m_Positions = new List<Vector3> { Vector3.zero, Vector3.zero };


        /// <summary>Stand-in-only: the points as set.</summary>
        public IList<Vector3> positions { get { return m_Positions.AsReadOnly(); } }

        public void SetVertexCount(int count)
        {
            count = Math.Max(0, count);
            if (m_Positions.Count > count) m_Positions.RemoveRange(count, m_Positions.Count - count);
            while (m_Positions.Count < count) m_Positions.Add(Vector3.zero);
        }

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= m_Positions.Count) { Debug.LogError("LineRenderer.SetPosition index out of bounds!"); return; }
            m_Positions[index] = position;
        }
    }

    public class Light : Behaviour
    {
        [SerializeField] Color m_Color = Color.white;

        public Color color { get { return m_Color; } set { m_Color = value; } }
    }

    /// <summary>
    /// A particle system as counts over time, worked out when asked (a component gets no frames):
    /// while playing with emission on, it emits emissionRate particles a second, each living the
    /// startLifetime set when it was born; a non-looping system stops emitting after duration and
    /// stops playing once its last particle is gone. It simulates only while its object is active;
    /// when the object is (seen) active again it starts afresh, playing if playOnAwake. Stop ends
    /// playing and emission at once; the particles left age out (IsAlive).
    /// </summary>
    [RequireComponent(typeof(ParticleSystemRenderer))]
    public class ParticleSystem : Component
    {
        [SerializeField] bool m_Loop = true;
        [SerializeField] float m_Duration = 5f;
        [SerializeField] float m_StartLifetime = 5f;
        [SerializeField] float m_EmissionRate = 10f;
        [SerializeField] bool m_EnableEmission = true;
        [SerializeField] bool m_PlayOnAwake = true;

        const int MaxParticles = 1000;
        readonly List<float> deaths = new List<float>();   // when each live particle dies
        float activeSince = Time.time;                     // NaN once seen inactive
        float lastTime, playStart, emitFraction;
        bool awake, playing;

        public bool loop { get { return m_Loop; } set { Simulate(); m_Loop = value; } }
        /// <summary>Set: stand-in-only (the engine's is set in the editor).</summary>
        public float duration { get { return m_Duration; } set { Simulate(); m_Duration = value; } }
        public float startLifetime { get { return m_StartLifetime; } set { Simulate(); m_StartLifetime = value; } }
        public float emissionRate { get { return m_EmissionRate; } set { Simulate(); m_EmissionRate = value; } }
        public bool enableEmission { get { return m_EnableEmission; } set { Simulate(); m_EnableEmission = value; } }
        public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }

        public bool isPlaying { get { Simulate(); return playing; } }
        public int particleCount { get { Simulate(); return deaths.Count; } }
        public bool IsAlive() { Simulate(); return playing || deaths.Count > 0; }

        /// <summary>Seconds into the current cycle.</summary>
        public float time
        {
            get
            {
                Simulate();
                if (!playing || m_Duration <= 0f) return 0f;
                float t = Time.time - playStart;
                return m_Loop ? t % m_Duration : Math.Min(t, m_Duration);
            }
        }

        public void Play()
        {
            Simulate();
            if (!awake || playing) return;
            playing = true;
            playStart = Time.time;
            emitFraction = 0f;
        }

        public void Stop() { Simulate(); playing = false; }

        void Simulate()
        {
            float now = Time.time;
            if (gameObjectField == null || !gameObjectField.activeInHierarchy)
            {
                awake = false;
                activeSince = float.NaN;
                return;
            }
            if (!awake)
            {
                awake = true;
                lastTime = float.IsNaN(activeSince) || activeSince > now ? now : activeSince;
                deaths.Clear();
                playing = m_PlayOnAwake;
                playStart = lastTime;
                emitFraction = 0f;
            }
            if (now < lastTime) lastTime = now;
            if (playing && m_EnableEmission && m_EmissionRate > 0f)
            {
                float end = m_Loop ? now : Math.Min(now, playStart + m_Duration);
                if (end > lastTime) Emit(lastTime, end);
            }
            deaths.RemoveAll(d => d <= now);
            if (playing && !m_Loop && now >= playStart + m_Duration && deaths.Count == 0) playing = false;
            lastTime = now;
        }

        /// <summary>Births spread evenly at emissionRate over [from, to], the fraction carried over.</summary>
        void Emit(float from, float to)
        {
            float total = emitFraction + m_EmissionRate * (to - from);
            int count = (int)Math.Floor(total);
            for (int k = 1; k <= count; k++)
            {
                float born = from + (k - emitFraction) / m_EmissionRate;
                if (deaths.Count >= MaxParticles) deaths.RemoveAll(d => d <= born);
                if (deaths.Count < MaxParticles) deaths.Add(born + m_StartLifetime);
            }
            emitFraction = total - count;
        }
    }
}

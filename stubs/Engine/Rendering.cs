// Stand-in for the Unity engine (UnityEngine): plain renderers, materials, cameras, meshes,
// text, particles, audio and the immediate-mode GUI, which records what each pass drew.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; internal set; }
        public int height { get; internal set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Font : Object
    {
        public Font(string name) { this.name = name; }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;
        public Vector2 mainTextureOffset, mainTextureScale = Vector2.one;
        public Material(string name) { this.name = name; }
        public Material(Material source)
        {
            name = source.name; color = source.color; mainTexture = source.mainTexture;
            mainTextureOffset = source.mainTextureOffset; mainTextureScale = source.mainTextureScale;
        }
        /// <summary>
        /// The property name is ignored and only the main texture's offset changes, unlike Unity,
        /// which sets the named texture property.
        /// </summary>
        public void SetTextureOffset(string property, Vector2 offset) => mainTextureOffset = offset;
        public void SetTextureScale(string property, Vector2 scale) => mainTextureScale = scale;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material shared;
        bool instanced;
        public Material sharedMaterial { get => shared; set { shared = value; instanced = false; } }
        public Material material
        {
            get
            {
                if (!instanced) { shared = shared == null ? new Material("Default-Diffuse") : new Material(shared); instanced = true; }
                return shared;
            }
        }
        /// <summary>
        /// Only the size is set, from the lossy scale whatever the mesh. Unity's bounds are the
        /// world-space box around the mesh, centred on it.
        /// </summary>
        public Bounds bounds => new Bounds { size = Abs(transform.lossyScale) };
        internal static Vector3 Abs(Vector3 v) => new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        public float startWidth, endWidth;
        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles;
        /// <summary>
        /// The body is empty here, while Unity recomputes the bounds from the vertices.
        /// </summary>
        public void RecalculateBounds() { }
    }

    public class MeshFilter : Component
    {
        Mesh current;
        public Mesh sharedMesh;
        // The filter's own copy of the shared mesh, made on first use.
        public Mesh mesh => current ?? (current = sharedMesh = sharedMesh == null ? new Mesh() : new Mesh
        {
            vertices = (Vector3[])sharedMesh.vertices.Clone()
        });
    }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public class ParticleEmitter : Component
    {
        public bool enabled = true, emit = true;
        public float minEmission, maxEmission, maxEnergy;
        public float simulated;
        /// <summary>
        /// No particles exist here: simulating only adds to a time count, and clearing sets it back
        /// to zero.
        /// </summary>
        public void Simulate(float seconds) => simulated += seconds;
        public void ClearParticles() => simulated = 0;
    }

    public class ParticleAnimator : Component
    {
        public Color[] colorAnimation = new Color[5];
    }

    public enum CameraClearFlags { Skybox = 1, Depth = 3 }

    public class Camera : Component
    {
        /// <summary>
        /// Cameras start orthographic here, unlike Unity's perspective default. The viewport and
        /// ray methods below also use orthographic math even when this is false.
        /// </summary>
        public bool orthographic = true;
        public float orthographicSize = 5;
        public Color backgroundColor = Color.black;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public int cullingMask = -1;
        public Rect rect = new Rect(0, 0, 1, 1);
        float aspect => (float)Screen.width / Screen.height;
        public static Camera main => World.SceneObjects().Where(g => g.tag == "MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) / (2 * orthographicSize * aspect) + 0.5f, (p.y - c.y) / (2 * orthographicSize) + 0.5f, p.z - c.z);
        }
        Vector3 ScreenToWorldPoint(Vector3 s)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (s.x / Screen.width - 0.5f) * 2 * orthographicSize * aspect, c.y + (s.y / Screen.height - 0.5f) * 2 * orthographicSize, c.z + s.z);
        }
        public Ray ScreenPointToRay(Vector3 s) => new Ray(ScreenToWorldPoint(new Vector3(s.x, s.y, 0)), transform.forward);
    }

    public class AudioClip : Object
    {
        public float length { get; }
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
    }

    public class AudioSource : Component
    {
        public float volume = 1, pitch = 1, time;
        public AudioClip clip;
        public bool loop, playOnAwake = true;
        internal bool woken, isPlaying;
        public int plays { get; internal set; }
        public void Play() { isPlaying = true; time = 0; plays++; }
        internal void Advance(float seconds)
        {
            if (!isPlaying || AudioListener.pause) return;
            time += seconds * Math.Abs(pitch);
            float length = clip == null ? 0 : clip.length;
            if (time < length) return;
            if (loop && length > 0) time %= length;
            else { isPlaying = false; time = 0; }
        }
    }

    public static class AudioListener
    {
        public static float volume = 1;
        public static bool pause;
    }

    public class AnimationCurve { }

    public enum ScaleMode { StretchToFill, ScaleToFit }
    public enum FontStyle { Normal }

    public class GUIStyleState
    {
        public Color textColor = Color.black;
    }

    public class GUIStyle
    {
        public Font font;
        public int fontSize;
        public FontStyle fontStyle;
        public bool richText, stretchWidth, stretchHeight;
        public GUIStyleState normal = new GUIStyleState();
        float Size => fontSize > 0 ? fontSize : 16;
        // Plain measure: each character is half the font size wide, a line is the font size high.
        public Vector2 CalcSize(GUIContent content)
        {
            var lines = (content.text ?? "").Split('\n');
            return new Vector2(lines.Max(l => l.Length) * Size * 0.5f, lines.Length * Size);
        }
        public float CalcHeight(GUIContent content, float width)
        {
            float total = 0;
            foreach (var line in (content.text ?? "").Split('\n'))
                total += Math.Max(1, (float)Math.Ceiling(line.Length * Size * 0.5f / Math.Max(width, 1))) * Size;
            return total;
        }
    }

    public class GUIContent
    {
        public string text;
        public GUIContent(string text) { this.text = text; }
    }

    public enum EventType { Layout, Repaint }

    // The GUI event that OnGUI is handling: a frame sends Layout (when the host asks), then Repaint.
    public class Event
    {
        public static readonly Event current = new Event();
        public EventType type = EventType.Repaint;
    }

    public class GUIDrawn
    {
        public string Kind, Text;
        public Rect Rect;
        public Texture Texture;
        public Color Color;
    }

    public static class GUI
    {
        public static Color color = Color.white;
        public static int depth;
        public static Matrix4x4 matrix = Matrix4x4.identity;
        internal static List<GUIDrawn> drawing = new List<GUIDrawn>(), drawn = new List<GUIDrawn>();
        static readonly Stack<Vector2> groups = new Stack<Vector2>();
        static Vector2 Offset => groups.Count == 0 ? Vector2.zero : groups.Peek();

        internal static void BeginPass() { drawing = new List<GUIDrawn>(); groups.Clear(); }
        internal static void EndPass() => drawn = drawing;

        static Rect Place(Rect r)
        {
            var m = matrix;
            r = new Rect(r.x + Offset.x, r.y + Offset.y, r.width, r.height);
            return new Rect(m.translation.x + r.x * m.scale.x, m.translation.y + r.y * m.scale.y, r.width * m.scale.x, r.height * m.scale.y);
        }
        static void Record(string kind, Rect r, string text, Texture tex) =>
            drawing.Add(new GUIDrawn { Kind = kind, Rect = Place(r), Text = text, Texture = tex, Color = color });

        public static void BeginGroup(Rect r) => groups.Push(new Vector2(Offset.x + r.x, Offset.y + r.y));
        public static void EndGroup() => groups.Pop();
        public static void Label(Rect r, string text) => Record("Label", r, text, null);
        /// <summary>
        /// The style is ignored and the label is recorded as if none were given.
        /// </summary>
        public static void Label(Rect r, string text, GUIStyle style) => Record("Label", r, text, null);
        public static void DrawTexture(Rect r, Texture image) => Record("Texture", r, null, image);
        public static void DrawTexture(Rect r, Texture image, ScaleMode mode) => Record("Texture", r, null, image);
        public static void DrawTexture(Rect r, Texture image, ScaleMode mode, bool alphaBlend, float aspect) => Record("Texture", r, null, image);
        public static bool Button(Rect r, string text)
        {
            Record("Button", r, text, null);
            Rect placed = Place(r);
            // Gives true on the frame a touch begins inside the placed rect. Unity's button reacts
            // to a mouse click released over it.
            return Input.touches.Any(t => t.phase == TouchPhase.Began && placed.Contains(new Vector2(t.position.x, Screen.height - t.position.y)));
        }
    }
}

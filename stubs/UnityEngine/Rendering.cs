// Stand-in for the Unity engine (rendering, animation, sound): no renderer; cameras, canvases, sprites and
// textures hold their settings, Render/ReadPixels leave pictures blank, Animator keeps its state and a clip
// length, sounds only log what plays.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Screen
    {
        public static int width => 720;
        public static int height => 1280;
    }

    public class GUI
    {
        public static int depth { get; set; }
    }

    public class Camera : Behaviour
    {
        [SerializeField] float m_OrthographicSize = 5f;
        [SerializeField] RenderTexture m_TargetTexture;
        public float orthographicSize { get => m_OrthographicSize; set => m_OrthographicSize = value; }
        public RenderTexture targetTexture { get => m_TargetTexture; set => m_TargetTexture = value; }
        // The first active camera tagged "MainCamera", else the first active camera.
        public static Camera main
        {
            get
            {
                var all = Engine.FindAll<Camera>().Where(c => c.enabled).ToList();
                return all.FirstOrDefault(c => c.tag == "MainCamera") ?? all.FirstOrDefault();
            }
        }
        // No renderer: the target keeps a blank picture.
        public void Render() { }
    }

    public enum RenderMode { ScreenSpaceCamera = 1 }

    public sealed class Canvas : Behaviour
    {
        [SerializeField] Camera m_Camera;
        [SerializeField] int m_SortingOrder;
        [SerializeField] RenderMode m_RenderMode;
        public Camera worldCamera { get => m_Camera; set => m_Camera = value; }
        public int sortingOrder { get => m_SortingOrder; set => m_SortingOrder = value; }
        public RenderMode renderMode { get => m_RenderMode; set => m_RenderMode = value; }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        // No renderer, so what is read is a blank picture.
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
    }

    // Placeholder art: `new Sprite { name = "..." }`, or Sprite.Create over a texture.
    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; } = new Rect(0, 0, 100, 100);
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect };
    }

    public class TextAsset : Object
    {
        readonly string m_Text;
        public TextAsset(string text) { m_Text = text; }
        public string text => m_Text;
        public override string ToString() => m_Text;
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public void SetColor(string name, Color value) => values[name] = value;
        public void SetFloat(string name, float value) => values[name] = value;
    }

    public class Font : Object
    {
        public Material material { get; set; } = new Material();
    }

    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] int m_SortingOrder;
        [SerializeField] Material[] m_Materials = new Material[0];
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public int sortingOrder { get => m_SortingOrder; set => m_SortingOrder = value; }
        public Material[] sharedMaterials { get => m_Materials.ToArray(); set => m_Materials = value.ToArray(); }
        public Material sharedMaterial { get => m_Materials.FirstOrDefault(); set => m_Materials = new[] { value }; }
    }

    public class SpriteRenderer : Renderer
    {
        [SerializeField] Sprite m_Sprite;
        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
    }

    public class MeshRenderer : Renderer { }

    public enum TextAnchor { MiddleCenter = 4 }

    [RequireComponent(typeof(MeshRenderer))]
    public class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Font font { get; set; }
        public TextAnchor anchor { get; set; }
        public int fontSize { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class ParticleSystem : Component
    {
        public void Play() { }
        // Nothing is emitted here, so there are no live particles to clear.
        public void Clear() { }
    }

    public struct AnimatorStateInfo
    {
        public float length { get; internal set; }
    }

    // No clips: the current state is the last Play name or trigger, and every state lasts clipLength seconds.
    public class Animator : Behaviour
    {
        public float clipLength = 1f;
        public string currentState { get; private set; } = "";
        public void Play(string stateName) => currentState = stateName;
        public void SetTrigger(string name) => currentState = name;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { length = clipLength };
    }
}

namespace UnityEngine
{
    // Placeholder sound: `new AudioClip { name = "..." }`.
    public sealed class AudioClip : Object { }

    // Plays nothing; what would be heard is logged as "[sound] name".
    public sealed class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_Clip;
        [SerializeField] bool m_Loop, m_Mute;
        public AudioClip clip { get => m_Clip; set => m_Clip = value; }
        public bool loop { get => m_Loop; set => m_Loop = value; }
        public bool mute { get => m_Mute; set => m_Mute = value; }
        public void Play() { if (m_Clip != null) Heard(m_Clip, m_Loop ? " (loop)" : ""); }
        public void PlayOneShot(AudioClip clip) { if (clip != null) Heard(clip, ""); }
        public void Stop() { }
        void Heard(AudioClip c, string how) { if (!m_Mute && enabled && gameObject.activeInHierarchy) Console.WriteLine("[sound] " + c.name + how); }
    }
}

// Stand-in for the Unity engine (UnityEngine): components without a renderer or sound — materials keep their
// colours, audio sources record what they played, labels keep their text.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public Material(string name) { this.name = name; }
        public Material(Material source) { name = source.name; foreach (var c in source.colors) colors[c.Key] = c.Value; }
        public Color GetColor(string property) => colors.TryGetValue(property, out Color c) ? c : Color.white;
        public void SetColor(string property, Color color) => colors[property] = color;
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;
        Material instance;
        // each renderer its own copy, as in Unity
        public Material material
        {
            get { if (instance == null && sharedMaterial != null) instance = new Material(sharedMaterial); return instance; }
            set { instance = value; sharedMaterial = value; }
        }
        internal override void ResetCopy() { sharedMaterial = instance ?? sharedMaterial; instance = null; }
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }
    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
        public Sprite sprite;
    }

    public class Texture : Object { }
    public class Sprite : Object { }
    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;
        public bool isPlaying { get; private set; }
        public readonly List<(AudioClip clip, float volume)> played = new List<(AudioClip, float)>();
        public void PlayOneShot(AudioClip clip, float volumeScale) => played.Add((clip, volumeScale));
        /// <summary>
        /// isPlaying stays true until Stop, whereas Unity clears it when a non-looping clip ends; a
        /// muted source is recorded with volume 0.
        /// </summary>
        public void Play() { isPlaying = true; played.Add((clip, mute ? 0 : 1)); }
        public void Stop() => isPlaying = false;
    }

    public class ParticleSystem : Component
    {
        public float startLifetime = 1;
        float rate = 10;
        public EmissionModule emission => new EmissionModule(this);

        public struct EmissionModule
        {
            readonly ParticleSystem system;
            internal EmissionModule(ParticleSystem system) { this.system = system; }
            public MinMaxCurve rate { get => new MinMaxCurve { constantMax = system.rate }; set => system.rate = value.constantMax; }
        }
        public struct MinMaxCurve { public float constantMax; }
    }

    public class Animator : Behaviour
    {
        public string state;
        public void Play(string stateName) => state = stateName;
    }

    public class TextMesh : Component
    {
        public string text;
    }

    public enum TextAnchor { UpperLeft }
    public class GUIStyleState { public Color textColor; }
    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    public static class GUI
    {
        // the last label drawn, for the host to show
        public static string lastLabel;
        /// <summary>
        /// Only records the text and draws nothing, whereas Unity draws the label and accepts this
        /// call only inside OnGUI.
        /// </summary>
        public static void Label(Rect position, string text, GUIStyle style) => lastLabel = text;
    }
}

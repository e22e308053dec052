// Stand-in for Unity's rendering, particle and audio components and for three outside helpers
// (Standard Assets' Blur image effect, HighlightingSystem's HighlightableObject, SimpleAI's PathGrid).
// Nothing is drawn or heard: these components hold the values the game sets.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Shader property values; `color` is the "_Color" property.</summary>
    public class Material : Object
    {
        [NonSerialized] private Dictionary<string, Color> m_colors;

        public Material() { }

        /// <summary>A copy of another material (its name and property values).</summary>
        public Material(Material source)
        {
            name = source.name;
            foreach (KeyValuePair<string, Color> kv in source.Colors()) Colors()[kv.Key] = kv.Value;
        }

        private Dictionary<string, Color> Colors()
        {
            return m_colors ??= new Dictionary<string, Color> { { "_Color", Color.white } };
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

        public void SetColor(string name, Color value) { Colors()[name] = value; }

        /// <summary>The colour set for that property; black when never set (white for "_Color").</summary>
        public Color GetColor(string name) { return Colors().TryGetValue(name, out Color c) ? c : Color.black; }
    }

    public class Renderer : Component
    {
        private bool m_enabled = true;
        public Material sharedMaterial;

        public bool enabled { get { return m_enabled; } set { m_enabled = value; } }
        [NonSerialized] private Material m_instance;

        /// <summary>This renderer's own material, copied from sharedMaterial on first use.</summary>
        public Material material
        {
            get
            {
                if (m_instance == null)
                {
                    m_instance = sharedMaterial != null ? new Material(sharedMaterial) { name = sharedMaterial.name + " (Instance)" } : new Material();
                }
                return m_instance;
            }
            set { m_instance = value; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class TrailRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        public bool loop;
        public bool useWorldSpace = true;
        public float startWidth = 1f, endWidth = 1f, widthMultiplier = 1f;
        private Vector3[] m_positions = new Vector3[0];

        public int positionCount
        {
            get { return m_positions.Length; }
            set { Array.Resize(ref m_positions, Math.Max(0, value)); }
        }

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= m_positions.Length)
            {
                Debug.LogError("LineRenderer.SetPosition index out of bounds!");
                return;
            }
            m_positions[index] = position;
        }

        public Vector3 GetPosition(int index) { return m_positions[index]; }
    }

    /// <summary>Plays from creation (play on awake); Stop ends it and, with children, those of its children.</summary>
    public class ParticleSystem : Component
    {
        [NonSerialized] private bool m_stopped;

        public bool isPlaying { get { return !m_stopped; } }

        public void Stop(bool withChildren)
        {
            m_stopped = true;
            if (!withChildren) return;
            foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>(true)) ps.m_stopped = true;
        }
    }

    public class AudioSource : Behaviour
    {
        [NonSerialized] private AudioClip m_lastOneShot;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; } = 1f;
        /// <summary>True from Play until Stop (a blank clip has no length, so only a looping clip keeps playing).</summary>
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = clip != null; }
        public void Stop() { isPlaying = false; }

        /// <summary>Plays the clip once over whatever plays; records it as the last clip played.</summary>
        public void PlayOneShot(AudioClip clip) { m_lastOneShot = clip; }
    }
}

namespace UnityStandardAssets.ImageEffects
{
    /// <summary>Camera blur image effect: only its enabled flag matters.</summary>
    public class Blur : UnityEngine.MonoBehaviour { }
}

namespace SimpleAI.Navigation
{
    /// <summary>Path grid of a pathfinding package; the game only declares a field of this type.</summary>
    public class PathGrid { }
}

/// <summary>Outline highlighting of an object; flashing state is kept as values.</summary>
public class HighlightableObject : UnityEngine.MonoBehaviour
{
    [System.NonSerialized] private bool flashing;
    [System.NonSerialized] private UnityEngine.Color flashingColor1, flashingColor2;
    [System.NonSerialized] private float flashingFrequency;

    public void FlashingOn(UnityEngine.Color color1, UnityEngine.Color color2, float freq)
    {
        flashing = true;
        flashingColor1 = color1;
        flashingColor2 = color2;
        flashingFrequency = freq;
    }

    public void FlashingOff() { flashing = false; }
}

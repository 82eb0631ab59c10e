// Stand-in for Unity's built-in components and assets that the scripts use: sound (AudioClip,
// AudioSource, AudioListener), Animator (states and events given by the host), 2D (SpriteRenderer,
// Sprite, Texture2D, Rigidbody2D, the 2D colliders, Physics2D.CircleCastAll), ParticleSystem and
// Font. Nothing is drawn or heard: each keeps the state that the scripts read back.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public static class AudioListener
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }

    /// <summary>Plays for its clip's length (real time, standing while the listener is paused) unless it loops.</summary>
    public class AudioSource : Behaviour
    {
        float m_Played = -1f;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool isPlaying { get { return m_Played >= 0f; } }

        public void Play() { m_Played = 0f; }
        public void Stop() { m_Played = -1f; }

        void OnDisable() { Stop(); }

        internal void Tick(float dt)
        {
            if (!isPlaying || AudioListener.pause) return;
            m_Played += dt;
            if (!loop && (clip == null || m_Played >= clip.length)) Stop();
        }
    }

    /// <summary>
    /// The host gives each animator its states (a length and events: a method sent at a time) and the
    /// state it plays when enabled. Events fire while the animator is enabled and time runs.
    /// </summary>
    public class Animator : Behaviour
    {
        sealed class State
        {
            public string Name;
            public float Length;
            public (float time, string method)[] Events;
        }

        List<State> m_States = new List<State>();
        State m_Current;
        float m_Time;

        public string defaultState { get; set; }
        public string currentState { get { return m_Current == null ? null : m_Current.Name; } }

        public Animator AddState(string name, float length, params (float time, string method)[] events)
        {
            m_States.Add(new State { Name = name, Length = length, Events = events });
            return this;
        }

        public void Play(string stateName) { Play(stateName, -1, 0f); }
        public void Play(string stateName, int layer) { Play(stateName, layer, 0f); }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            m_Current = m_States.Find(s => s.Name == stateName);
            m_Time = m_Current == null ? 0f : normalizedTime * m_Current.Length;
        }

        void OnEnable()
        {
            if (defaultState != null) Play(defaultState);
        }

        internal void Tick(float dt)
        {
            var state = m_Current;
            if (state == null || dt <= 0f) return;
            float from = m_Time;
            m_Time += dt;
            foreach (var e in state.Events)
            {
                if (e.time < from || e.time >= m_Time) continue;
                gameObject.SendMessage(e.method);
                if (m_Current != state || !enabled || gameObject.m_Destroyed) return;
            }
        }
    }

    public class Texture2D : Object
    {
        internal byte[] m_Png;

        public int width { get; private set; }
        public int height { get; private set; }

        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        /// <summary>Reads the size from a PNG's header and keeps its bytes.</summary>
        public bool LoadImage(byte[] data)
        {
            // Only PNG data passes this check; Unity's LoadImage also decodes JPG data.
            if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
            width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
            height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            m_Png = data;
            return true;
        }

        /// <summary>
        /// Gives back the loaded bytes unchanged, or null if none were loaded; Unity encodes the
        /// texture's current pixels.
        /// </summary>
        public byte[] EncodeToPNG() { return m_Png; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, name = texture == null ? "" : texture.name };
        }
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite { get; set; }
    }

    /// <summary>Falls under gravity times gravityScale.</summary>
    public class Rigidbody2D : Component
    {
        public float gravityScale = 1f;
        public Vector2 velocity;

        internal void Simulate(float dt)
        {
            if (gravityScale == 0f) return;
            // Gravity is fixed and nothing collides: colliders, drag and Physics2D.gravity are
            // ignored, whereas Unity integrates with Physics2D.gravity and resolves contacts.
            velocity = velocity + new Vector2(0, -9.81f * gravityScale * dt);
            transform.position = transform.position + (Vector3)(velocity * dt);
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public Vector2 offset;

        internal Vector3 Center { get { return transform.position + Vector3.Scale(offset, transform.lossyScale); } }

        internal abstract bool Overlaps(Vector2 point, float radius);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        public Bounds bounds
        {
            get { return new Bounds(Center, Vector3.Scale(size, transform.lossyScale)); }
        }

        internal override bool Overlaps(Vector2 point, float radius)
        {
            var b = bounds;
            float dx = Math.Max(Math.Abs(point.x - b.center.x) - b.size.x / 2, 0);
            float dy = Math.Max(Math.Abs(point.y - b.center.y) - b.size.y / 2, 0);
            return dx * dx + dy * dy <= radius * radius;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override bool Overlaps(Vector2 point, float r)
        {
            // Scales the radius by the x scale alone; Unity uses the larger of the absolute x and
            // y scales.
            return ((Vector2)Center - point).magnitude <= r + radius * Math.Abs(transform.lossyScale.x);
        }
    }

    public struct RaycastHit2D
    {
        public Transform transform { get; internal set; }
    }

    public static class Physics2D
    {
        /// <summary>With a zero direction: every enabled collider of an active object that overlaps the circle.</summary>
        public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction)
        {
            // Direction is ignored, so nothing is swept, and each object gives one hit at most;
            // Unity sweeps along the direction and reports one hit per collider.
            var hits = new List<RaycastHit2D>();
            foreach (var go in Engine.Objects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (var c in go.m_Components)
                {
                    if (c is Collider2D col && col.enabled && col.Overlaps(origin, radius))
                    {
                        hits.Add(new RaycastHit2D { transform = go.transform });
                        break;
                    }
                }
            }
            return hits.ToArray();
        }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

    public struct CharacterInfo
    {
        public int advance;
    }

    /// <summary>A plain font: every character advances 0.6 times the font size.</summary>
    public class Font : Object
    {
        public void RequestCharactersInTexture(string characters, int size, FontStyle style) { }

        public bool GetCharacterInfo(char ch, out CharacterInfo info, int size, FontStyle style)
        {
            // Same advance for every character and always true; Unity gives each glyph's own
            // metrics and false for one not in the texture.
            info = new CharacterInfo { advance = (int)Math.Round(size * 0.6) };
            return true;
        }
    }
}

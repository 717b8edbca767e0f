// Stand-in for UnityEngine's audio, 2D physics bodies and renderers: there is no sound device and no
// physics simulation; each keeps the state that the scripts set. Not the engine.
using System.Collections.Generic;

namespace UnityEngine
{
    // A named placeholder with a length in seconds
    public class AudioClip : Object
    {
        public float length;

        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }
    }

    // Playing, paused at its position, or stopped
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public float time;
        private bool playing;
        private bool paused;

        public bool isPlaying
        {
            get { return playing && !paused; }
        }

        public void Play()
        {
            playing = clip != null;
            paused = false;
            time = 0f;
        }

        public void Stop()
        {
            playing = false;
            paused = false;
            time = 0f;
        }

        public void Pause()
        {
            paused = true;
        }

        // Resumes paused playback only; a stopped source stays stopped
        public void UnPause()
        {
            paused = false;
        }

        internal void Advance(float deltaTime)
        {
            if (isPlaying && (time += deltaTime) >= clip.length)
            {
                if (loop)
                {
                    time %= clip.length;
                }
                else
                {
                    Stop();
                }
            }
        }
    }

    public static class AudioListener
    {
        public static float volume = 1f;
    }

    public class Material : Object
    {
        private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public void SetColor(string name, Color value)
        {
            colors[name] = value;
        }

        public Color GetColor(string name)
        {
            return colors.TryGetValue(name, out Color value) ? value : Color.white;
        }
    }

    public class Renderer : Component
    {
        private Material instance;

        // This object's own material
        public Material material
        {
            get { return instance ?? (instance = new Material()); }
        }
    }

    public enum ForceMode2D
    {
        Force,
        Impulse
    }

    public class Rigidbody2D : Component
    {
        public float gravityScale = 1f;
        public float mass = 1f;
        public Vector2 velocity;

        // An impulse changes the velocity at once; a force over one frame
        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            velocity = velocity + force * ((mode == ForceMode2D.Impulse ? 1f : Time.deltaTime) / mass);
        }
    }

    public class Collider2D : Behaviour
    {
    }

    // The contact as seen by one of the two objects: gameObject is the other one
    public class Collision2D
    {
        public Collision2D(GameObject other)
        {
            gameObject = other;
        }

        public GameObject gameObject { get; }
    }
}

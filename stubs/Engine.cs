// Stand-in for UnityEngine's maths, time, input, saved settings, cursor, camera and logging: not the engine.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero
        {
            get { return new Vector2(0f, 0f); }
        }

        public Vector2 normalized
        {
            get
            {
                float length = (float)Math.Sqrt(x * x + y * y);
                return length > 1e-5f ? new Vector2(x / length, y / length) : zero;
            }
        }

        public static Vector2 operator +(Vector2 a, Vector2 b)
        {
            return new Vector2(a.x + b.x, a.y + b.y);
        }

        public static Vector2 operator *(Vector2 a, float d)
        {
            return new Vector2(a.x * d, a.y * d);
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        public static Vector3 operator *(Vector3 a, float d)
        {
            return new Vector3(a.x * d, a.y * d, a.z * d);
        }

        // Equal when closer than 1e-5, as in Unity
        public static bool operator ==(Vector3 a, Vector3 b)
        {
            Vector3 d = a - b;
            return d.x * d.x + d.y * d.y + d.z * d.z < 1e-10f;
        }

        public static bool operator !=(Vector3 a, Vector3 b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Vector3 v && this == v;
        }

        public override int GetHashCode()
        {
            return (x, y, z).GetHashCode();
        }

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            Vector3 d = target - current;
            float distance = (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
            return distance <= maxDistanceDelta || distance == 0f ? target : current + d * (maxDistanceDelta / distance);
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white
        {
            get { return new Color(1f, 1f, 1f, 1f); }
        }

        public static Color grey
        {
            get { return new Color(0.5f, 0.5f, 0.5f, 1f); }
        }
    }

    public static class Mathf
    {
        public static int Abs(int value)
        {
            return Math.Abs(value);
        }

        public static bool Approximately(float a, float b)
        {
            return Math.Abs(b - a) < Math.Max(1e-6f * Math.Max(Math.Abs(a), Math.Abs(b)), float.Epsilon * 8);
        }

        public static int Clamp(int value, int min, int max)
        {
            return value < min ? min : value > max ? max : value;
        }

        public static int RoundToInt(float f)
        {
            return (int)Math.Round(f);
        }

        public static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * Math.Clamp(t, 0f, 1f);
        }
    }

    public static class Random
    {
        private static readonly System.Random random = new System.Random();

        public static float Range(float minInclusive, float maxInclusive)
        {
            // NextDouble never returns 1, so maxInclusive is never reached in this stub, unlike
            // Unity, which includes it.
            return minInclusive + (float)random.NextDouble() * (maxInclusive - minInclusive);
        }
    }

    // Set by the host at each frame
    public static class Time
    {
        public static float deltaTime;
        public static float time;
    }

    public enum KeyCode
    {
        None,
        Space,
        Escape,
        Mouse0
    }

    // The mouse position persists; the key is held for the one frame that the host gives it
    public static class Input
    {
        public static Vector3 mousePosition;
        internal static KeyCode key;

        public static bool anyKey
        {
            get { return key != KeyCode.None; }
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return Input.key == key;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && key == KeyCode.Mouse0;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }
    }

    public static class Application
    {
        // Ends the host's run
        public static void Quit()
        {
            Host.quit = true;
        }
    }

    // Kept in memory for the run
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, int> values = new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue = 0)
        {
            return values.TryGetValue(key, out int value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            values[key] = value;
        }

        public static void DeleteAll()
        {
            values.Clear();
        }

        /// <summary>
        /// Save does nothing in this stub, unlike Unity, which writes the preferences to disk.
        /// </summary>
        public static void Save()
        {
        }
    }

    public enum CursorMode
    {
        Auto
    }

    // What the host shows as the cursor
    public static class Cursor
    {
        public static Texture2D texture { get; private set; }
        public static Vector2 hotspot { get; private set; }

        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
        {
            Cursor.texture = texture;
            Cursor.hotspot = hotspot;
        }
    }

    // A blank texture of the given size
    public class Texture2D : Object
    {
        public int width;
        public int height;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    // A blank sprite with a name
    public class Sprite : Object
    {
        public Sprite(string name)
        {
            this.name = name;
        }
    }

    // Orthographic, with the screen's centre at the camera's position
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        /// <summary>
        /// The screen is fixed at 1920 by 1080 pixels in this stub, whereas Unity takes the
        /// camera's pixel size from the screen or render target.
        /// </summary>
        public int pixelWidth = 1920;
        public int pixelHeight = 1080;

        public static Camera main
        {
            get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.gameObject.CompareTag("MainCamera")); }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unitsPerPixel = 2f * orthographicSize / pixelHeight;
            return new Vector3(transform.position.x + (position.x - pixelWidth / 2f) * unitsPerPixel,
                transform.position.y + (position.y - pixelHeight / 2f) * unitsPerPixel, transform.position.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            float pixelsPerUnit = pixelHeight / (2f * orthographicSize);
            return new Vector3(pixelWidth / 2f + (position.x - transform.position.x) * pixelsPerUnit,
                pixelHeight / 2f + (position.y - transform.position.y) * pixelsPerUnit, position.z - transform.position.z);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }
}

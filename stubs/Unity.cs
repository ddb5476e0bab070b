// Stand-in for Unity (UnityEngine) and the Futile front end: objects, vectors, keys, cursor, screen.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        static readonly List<Object> live = [];

        public Object()
        {
            live.Add(this);
        }

        /// <summary>The newest live object of that type, or null.</summary>
        public static T FindObjectOfType<T>() where T : Object => live.OfType<T>().LastOrDefault();
    }

    public class MonoBehaviour : Object
    {
    }

    public struct Vector2(float x, float y)
    {
        public float x = x;
        public float y = y;

        public readonly float magnitude => (float)Math.Sqrt(x * x + y * y);

        public static Vector2 operator +(Vector2 a, Vector2 b) => new(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new(a.x - b.x, a.y - b.y);
        public static Vector2 operator *(Vector2 a, float d) => new(a.x * d, a.y * d);

        public static Vector2 ClampMagnitude(Vector2 vector, float maxLength)
        {
            float length = vector.magnitude;
            return length > maxLength ? vector * (maxLength / length) : vector;
        }

        public override readonly string ToString() => $"({x:0.###}, {y:0.###})";
    }

    public static class Mathf
    {
        public static float Min(float a, float b) => a < b ? a : b;
    }

    public enum KeyCode
    {
        Space = 32,
        Alpha2 = 50,
        KeypadPeriod = 266,
        KeypadEnter = 271,
        Mouse0 = 323,
        Mouse1 = 324,
    }

    public static class Input
    {
        /// <summary>The keys and mouse buttons held this frame; the host fills it.</summary>
        public static readonly HashSet<KeyCode> held = [];

        public static bool GetKey(KeyCode key) => held.Contains(key);
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }

    public static class Screen
    {
        public static bool fullScreen { get; set; }
    }
}

public static class Futile
{
    /// <summary>The mouse's screen position; the host sets it.</summary>
    public static UnityEngine.Vector2 mousePosition;
}

public enum FLabelAlignment
{
    Right,
}

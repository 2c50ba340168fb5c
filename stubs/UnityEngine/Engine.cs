// Stand-in for Unity's engine (UnityEngine.dll): objects, components and plain value types,
// with only the members the addon and the example host use. Textures hold no pixels.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private static int next;
        private readonly int id = ++next;
        public HideFlags hideFlags;

        public int GetInstanceID() { return id; }
        /// <summary>
        /// Does nothing here, whereas Unity keeps the object alive across scene loads; this stub
        /// has no scenes.
        /// </summary>
        public static void DontDestroyOnLoad(Object o) { }
    }

    public class Component : Object
    {
        public GameObject gameObject;
    }

    public class MonoBehaviour : Component
    {
    }

    // plays Unity's part for a host: makes components and calls their messages (Awake, Update, OnGUI, OnDestroy)
    public class GameObject : Object
    {
        public string name;
        private readonly List<Component> parts = new List<Component>();

        public GameObject(string name) { this.name = name; }

        public Component AddComponent(Type t)
        {
            Component c = (Component)Activator.CreateInstance(t);
            c.gameObject = this;
            parts.Add(c);
            Call(c, "Awake");
            return c;
        }

        /// <summary>
        /// A message that no component has is skipped silently, unlike Unity's default, which logs
        /// an error when nothing receives it.
        /// </summary>
        public void SendMessage(string name)
        {
            foreach (Component c in parts.ToArray()) Call(c, name);
        }

        private static void Call(Component c, string name)
        {
            MethodInfo m = c.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (m != null) m.Invoke(c, null);
        }
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) { }
        public void SetPixel(int x, int y, Color c) { }
        public void SetPixels(Color[] c) { }
        public void Apply() { }
    }

    public enum TextureFormat { RGBA32 }
    public enum HideFlags { None, HideAndDontSave }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
        public static Color black { get { return new Color(0f, 0f, 0f, 1f); } }
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
        public bool Contains(Vector2 p) { return p.x >= x && p.x < x + width && p.y >= y && p.y < y + height; }
    }

    public static class Mathf
    {
        public static float Max(float a, float b) { return a > b ? a : b; }
        public static int Max(int a, int b) { return a > b ? a : b; }
        public static float Clamp(float v, float min, float max) { return v < min ? min : v > max ? max : v; }
        public static int Clamp(int v, int min, int max) { return v < min ? min : v > max ? max : v; }
        public static int RoundToInt(float f) { return (int)Math.Round(f); }
    }

    // a fixed stand-in screen
    public static class Screen
    {
        public static int width { get { return 1920; } }
        public static int height { get { return 1080; } }
    }
}

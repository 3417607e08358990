// Stand-in for the Unity engine (UnityEngine): only the members that src/ and example/ call. It draws
// nothing and runs no frames of its own; example/ plays the engine's part.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        public static T Instantiate<T>(T original) where T : Object
        {
            // Only a GameObject can be copied in this stub; any other Object throws
            // InvalidCastException. Unity's Instantiate also copies components and other Objects.
            return (T)(Object)((GameObject)(Object)original).Copy();
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            T copy = Instantiate(original);
            Transform transform = ((GameObject)(Object)copy).transform;
            transform.position = position;
            transform.rotation = rotation;
            return copy;
        }

        /// <summary>
        /// Takes a GameObject out of the scene.
        /// </summary>
        public static void Destroy(Object obj)
        {
            // This stub removes the object at once and throws for anything but a GameObject. Unity
            // waits until after the current Update loop to destroy, and can destroy a single
            // component.
            GameObject.scene.Remove((GameObject)obj);
        }

        internal Object Clone()
        {
            return (Object)MemberwiseClone();
        }
    }

    public class GameObject : Object
    {
        /// <summary>
        /// The live objects in the order they were made. The host runs their frames.
        /// </summary>
        public static readonly List<GameObject> scene = new List<GameObject>();
        private List<Component> components = new List<Component>();
        public Transform transform;
        public bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            scene.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            return GetComponents<T>().FirstOrDefault();
        }

        public T[] GetComponents<T>() where T : Component
        {
            return components.OfType<T>().ToArray();
        }

        /// <summary>
        /// Copies the object with its components. A copied field that pointed to the original or to one
        /// of its components points to the copy's own.
        /// </summary>
        internal GameObject Copy()
        {
            GameObject copy = new GameObject(name);
            Dictionary<Object, Object> own = new Dictionary<Object, Object> { { this, copy } };
            copy.components.Clear();
            foreach (Component component in components)
            {
                Component clone = (Component)component.Clone();
                own[component] = clone;
                copy.components.Add(clone);
            }
            foreach (Component clone in copy.components)
                for (Type type = clone.GetType(); type != typeof(Object); type = type.BaseType)
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (field.GetValue(clone) is Object value && own.ContainsKey(value))
                            field.SetValue(clone, own[value]);
            copy.transform = (Transform)own[transform];
            copy.active = active;
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }
    }

    public class MonoBehaviour : Component
    {
        public static void print(object message)
        {
            Console.WriteLine(message);
        }
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation = new Quaternion(0, 0, 0, 1);

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
        }

        /// <summary>
        /// Turns by Euler degrees about the object's own axes: Z first, then X, then Y.
        /// </summary>
        public void Rotate(Vector3 eulers)
        {
            float radians = (float)(Math.PI / 180);
            System.Numerics.Quaternion turn = System.Numerics.Quaternion.CreateFromYawPitchRoll(eulers.y * radians, eulers.x * radians, eulers.z * radians);
            System.Numerics.Quaternion turned = new System.Numerics.Quaternion(rotation.x, rotation.y, rotation.z, rotation.w) * turn;
            rotation = new Quaternion(turned.X, turned.Y, turned.Z, turned.W);
        }
    }

    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        /// <summary>
        /// Euler degrees in [0, 360), read from the rotation matrix in the order that Rotate applies.
        /// </summary>
        public Vector3 eulerAngles
        {
            get
            {
                double pitch = Math.Asin(Math.Clamp(2 * (w * x - y * z), -1, 1));
                double yaw = Math.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y));
                double roll = Math.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z));
                return new Vector3(Degrees(pitch), Degrees(yaw), Degrees(roll));
            }
        }

        private static float Degrees(double radians)
        {
            float degrees = (float)((radians * 180 / Math.PI % 360 + 360) % 360);
            return degrees < 360 ? degrees : 0;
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

        public float sqrMagnitude
        {
            get { return x * x + y * y + z * z; }
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        public static Vector3 operator /(Vector3 a, float d)
        {
            return new Vector3(a.x / d, a.y / d, a.z / d);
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
            get { return new Color(1, 1, 1, 1); }
        }

        public static Color operator -(Color p, Color q)
        {
            return new Color(p.r - q.r, p.g - q.g, p.b - q.b, p.a - q.a);
        }

        public static Color operator /(Color p, float d)
        {
            return new Color(p.r / d, p.g / d, p.b / d, p.a / d);
        }

        /// <summary>
        /// Equal within a tiny tolerance, so that a fade that closes part of the gap each frame ends.
        /// </summary>
        public static bool operator ==(Color p, Color q)
        {
            Color d = p - q;
            return d.r * d.r + d.g * d.g + d.b * d.b + d.a * d.a < 1e-10f;
        }

        public static bool operator !=(Color p, Color q)
        {
            return !(p == q);
        }
    }

    public class Camera : Component
    {
        public Color backgroundColor;
    }

    public class SpriteRenderer : Component
    {
        public Color color;
    }

    public class Sprite : Object
    {
    }

    public class AudioSource : Component
    {
        public void Play()
        {
            // Prints a "sound" line with the object's name instead of playing audio.
            Console.WriteLine("sound " + gameObject.name);
        }
    }

    public static class Mathf
    {
        public static float Abs(float f)
        {
            return Math.Abs(f);
        }
    }

    public static class Random
    {
        private static readonly System.Random random = new System.Random();

        /// <summary>
        /// A whole number from min up to, but not including, max.
        /// </summary>
        public static int Range(int min, int max)
        {
            return random.Next(min, max);
        }
    }

    public static class Input
    {
        /// <summary>
        /// Set by the host for a frame in which the screen is tapped.
        /// </summary>
        public static bool tapped;

        public static bool GetMouseButtonDown(int button)
        {
            // True only for button 0 in a frame the host marks as tapped. Unity reads the device's
            // real input.
            return button == 0 && tapped;
        }
    }

    public enum RuntimePlatform
    {
        OSXPlayer,
        IPhonePlayer,
        Android
    }

    public static class Application
    {
        public static RuntimePlatform platform
        {
            // Fixed to Android, so code that branches on the platform always takes its Android
            // path. Unity reports the platform that is actually running.
            get { return RuntimePlatform.Android; }
        }

        public static void OpenURL(string url)
        {
            // Prints the address instead of opening it.
            Console.WriteLine("open " + url);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    /// <summary>
    /// Keeps its keys in PlayerPrefs.txt in the working directory, a "key=value" line each.
    /// </summary>
    public static class PlayerPrefs
    {
        private static string loadedFrom;
        private static Dictionary<string, string> keys;

        private static Dictionary<string, string> Keys
        {
            get
            {
                // Read again when the working directory changes, so that each directory keeps its own save.
                string path = Path.GetFullPath("PlayerPrefs.txt");
                if (path != loadedFrom)
                {
                    loadedFrom = path;
                    keys = new Dictionary<string, string>();
                    if (File.Exists(path))
                        foreach (string line in File.ReadAllLines(path))
                            keys[line.Substring(0, line.IndexOf('='))] = line.Substring(line.IndexOf('=') + 1);
                }
                return keys;
            }
        }

        public static bool HasKey(string key)
        {
            return Keys.ContainsKey(key);
        }

        public static string GetString(string key)
        {
            string value;
            return Keys.TryGetValue(key, out value) ? value : "";
        }

        public static int GetInt(string key)
        {
            string value;
            return Keys.TryGetValue(key, out value) ? int.Parse(value) : 0;
        }

        public static void SetString(string key, string value)
        {
            Keys[key] = value;
        }

        public static void SetInt(string key, int value)
        {
            Keys[key] = value.ToString();
        }

        /// <summary>
        /// Prefs reach the file only when Save is called. Unity also writes them by itself when the
        /// application quits.
        /// </summary>
        public static void Save()
        {
            Dictionary<string, string> saved = Keys;
            File.WriteAllLines(loadedFrom, saved.Select(pair => pair.Key + "=" + pair.Value));
        }
    }
}

// Stand-in for the Unity engine: time, screen, input, files, JSON, renderers, camera and assets (no engine
// code and no drawing).
using System;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    public static class Time
    {
        public static float timeScale { get; set; } = 1f;
        // Every frame is a fixed 1/60 s of game time, times the time scale.
        public static float deltaTime { get { return timeScale / 60f; } }
        public static float fixedTime { get { return (float)Math.Floor(Host.time / 0.02f) * 0.02f; } }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1920 by 1080 in this stub, where Unity reports the real screen size.
        /// </summary>
        public static int width { get { return 1920; } }
        public static int height { get { return 1080; } }
    }

    public static class Application
    {
        // GAME_SAVE_DIR names the folder; else a folder in the user's home. It is made when missing.
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("GAME_SAVE_DIR");
                if (string.IsNullOrEmpty(path)) path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".boardgame");
                Directory.CreateDirectory(path);
                return path;
            }
        }
    }

    public static class Input
    {
        /// <summary>
        /// Only button 0 can report a press here; Unity also reports the right and middle buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && Host.mouseDown; }
    }

    public static class Resources
    {
        /// <summary>
        /// Returns a new empty object of the given type named after the path, where Unity loads the
        /// built-in asset itself.
        /// </summary>
        public static Object GetBuiltinResource(Type type, string path)
        {
            Object resource = (Object)Activator.CreateInstance(type);
            resource.name = path;
            return resource;
        }
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static string ToJson(object obj) { return JsonSerializer.Serialize(obj, obj.GetType(), options); }
        public static T FromJson<T>(string json)
        {
            try
            {
                return JsonSerializer.Deserialize<T>(json, options);
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message, e);
            }
        }
    }

    public sealed class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    public sealed class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;

        // Orthographic projection onto the 1920 x 1080 screen.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            // Always an orthographic projection in this stub, whereas Unity projects according to
            // the camera's orthographic setting, which is perspective by default.
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfHeight = orthographicSize, halfWidth = orthographicSize * Screen.width / Screen.height;
            return new Vector3((local.x / halfWidth + 1f) / 2f * Screen.width, (local.y / halfHeight + 1f) / 2f * Screen.height, local.z);
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public string sortingLayerName = "Default";
        public int sortingOrder;
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
        public bool flipY;
    }

    public sealed class MeshRenderer : Renderer { }

    public sealed class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
        public float characterSize = 1f;
    }

    public sealed class Sprite : Object
    {
        readonly Bounds spriteBounds;

        internal Sprite(string name, Bounds bounds)
        {
            this.name = name;
            spriteBounds = bounds;
        }
        public Bounds bounds { get { return spriteBounds; } }
    }

    public sealed class Font : Object { }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
    }
}

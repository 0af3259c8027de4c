// Stand-in for the Unity engine: assets and what shows or plays them. Nothing is drawn (there is
// no renderer); sounds are printed as a player would hear them: "SE <clip>" and "BGM <clip>".
using System;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public enum TextureFormat
    {
        RGB24,
        ARGB32
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
        private readonly int width;
        private readonly Color[] pixels;

        public Texture2D(int width, int height, TextureFormat format = TextureFormat.ARGB32, bool mipChain = false)
        {
            this.width = width;
            pixels = new Color[width * height];
        }

        public void SetPixel(int x, int y, Color color)
        {
            pixels[y * width + x] = color;
        }

        public void Apply()
        {
        }
    }

    public class Sprite : Object
    {
        public Rect rect { get; private set; }
        public float pixelsPerUnit { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite { rect = rect, pixelsPerUnit = pixelsPerUnit };
        }
    }

    public class Material
    {
        public Color color = Color.white;
    }

    public class Renderer : Component
    {
        public readonly Material material = new Material();
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;

        /// <summary>
        /// The sprite's size in units, from its bottom-left corner.
        /// </summary>
        public Bounds bounds
        {
            get
            {
                var size = sprite == null ? new Vector3(0, 0) : new Vector3(sprite.rect.width / sprite.pixelsPerUnit, sprite.rect.height / sprite.pixelsPerUnit);
                return new Bounds(transform.position + size / 2, size);
            }
        }
    }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1f;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    /// <summary>
    /// Plays an effect for its length, then sends the end event that the prefab names to the object.
    /// </summary>
    public class Animation : MonoBehaviour
    {
        public float length;
        public string endEvent;
        private float time;

        private void Update()
        {
            time += Time.deltaTime;
            if (time >= length && !string.IsNullOrEmpty(endEvent))
            {
                gameObject.SendMessage(endEvent);
                endEvent = null;
            }
        }
    }

    public enum CursorMode
    {
        Auto
    }

    /// <summary>
    /// The mouse cursor: a texture, or null for the default arrow.
    /// </summary>
    public static class Cursor
    {
        public static Texture2D current { get; private set; }

        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
        {
            current = texture;
        }
    }

    public static class GUI
    {
        public static Color color = Color.white;

        public static void DrawTexture(Rect position, Texture image)
        {
        }
    }

    public class AudioClip : Object
    {
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            Console.WriteLine("BGM " + clip.name);
        }

        public void Stop()
        {
            isPlaying = false;
        }

        public void PlayOneShot(AudioClip clip)
        {
            Console.WriteLine("SE " + clip.name);
        }
    }

    /// <summary>
    /// What the host registered under a path, and ScriptableObjects read from JSON files under the
    /// program's Resources folder.
    /// </summary>
    public static class Resources
    {
        public static Object Load(string path, Type systemTypeInstance)
        {
            var found = Found(path, systemTypeInstance).FirstOrDefault();
            if (found != null || !typeof(ScriptableObject).IsAssignableFrom(systemTypeInstance)) return found;
            var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            if (!File.Exists(file)) return null;
            var asset = (Object)JsonSerializer.Deserialize(File.ReadAllText(file), systemTypeInstance, new JsonSerializerOptions { IncludeFields = true });
            asset.name = Path.GetFileName(path);
            return asset;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            return Found(path, typeof(T)).Cast<T>().ToArray();
        }

        // A prefab answers for the components on its root, as in Unity.
        private static Object[] Found(string path, Type type)
        {
            return Host.Registered(path)
                .Select(asset => type.IsInstanceOfType(asset) ? asset : asset is GameObject ? ((GameObject)asset).GetComponent(type) : null)
                .Where(asset => !ReferenceEquals(asset, null)).ToArray();
        }
    }
}

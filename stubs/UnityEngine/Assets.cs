// Stand-ins for Unity's asset types (Sprite, Texture2D, TextAsset, Material) and Resources.Load, which reads
// the game's shipped Resources folder (StandIn.HostSettings.ResourcesPath). Art is a blank placeholder.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; set; } = 1;
        public int height { get; set; } = 1;
    }

    public class Texture2D : Texture
    {
        public static Texture2D linearGrayTexture { get; } = new Texture2D(1, 1) { name = "linearGray" };
        public static Texture2D whiteTexture { get; } = new Texture2D(1, 1) { name = "white" };

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public Bounds bounds => new Bounds(Vector3.zero, new Vector3(rect.width, rect.height));

        /// <summary>A blank placeholder sprite with a name, for the host's art.</summary>
        public Sprite() : this("Sprite") { }

        public Sprite(string name)
        {
            this.name = name;
            texture = new Texture2D(1, 1) { name = name };
            rect = new Rect(0, 0, 1, 1);
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
            => new Sprite(texture?.name ?? "Sprite") { texture = texture, rect = rect, pivot = pivot };
    }

    public class Material : Object
    {
        public Color color { get; set; } = Color.white;
        public Material(Material source) => color = source.color;
        public Material() { }
        /// <summary>
        /// Empty, so shader properties are ignored here, whereas Unity sets them on the material.
        /// </summary>
        public void SetFloat(string name, float value) { }
        public void SetColor(string name, Color value) { }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) => this.text = text;
        public string text { get; }
        public byte[] bytes => System.Text.Encoding.UTF8.GetBytes(text);
        public override string ToString() => text;
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static Object Load(string path) => Load(path, typeof(Object));

        /// <summary>Reads Resources/&lt;path&gt;.* as Unity would: text files load as TextAsset; a missing asset gives null.</summary>
        public static Object Load(string path, Type type)
        {
            string folder = Path.Combine(StandIn.HostSettings.ResourcesPath, Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(folder))
                return null;
            string file = Directory.GetFiles(folder, Path.GetFileName(path) + ".*").OrderBy(f => f).FirstOrDefault();
            if (file == null)
                return null;
            if (type.IsAssignableFrom(typeof(TextAsset)))
                return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
            if (type == typeof(Sprite))
                return new Sprite(Path.GetFileName(path));
            // Any other requested type gives null here, whereas Unity returns the asset if one of
            // that type exists.
            return null;
        }
    }
}

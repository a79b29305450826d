// Stand-in for the engine's asset types: Texture, Texture2D (PNG in and out through BigGustave), RenderTexture,
// Sprite, TextAsset, Font, Material, Shader, MaterialPropertyBlock, AudioClip and AssetBundle. Textures keep
// their pixels in memory; nothing is drawn.
using System;
using System.Collections.Generic;
using BigGustave;

namespace UnityEngine
{
    public enum TextureFormat
    {
        RGB24,
        RGBA32,
        ARGB32
    }

    public enum FilterMode
    {
        Point
    }

    public enum TextureWrapMode
    {
        Clamp
    }

    public class Texture : Object
    {
        internal int pixelWidth;
        internal int pixelHeight;

        public int width { get { return pixelWidth; } }
        public int height { get { return pixelHeight; } }
        public FilterMode filterMode { get; set; }
        public int anisoLevel { get; set; }
        public TextureWrapMode wrapMode { get; set; }
    }

    public class Texture2D : Texture
    {
        TextureFormat format;
        Color[] pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            format = textureFormat;
            Resize(width, height);
        }

        void Resize(int width, int height)
        {
            pixelWidth = width;
            pixelHeight = height;
            pixels = new Color[width * height];
        }

        // Decodes a PNG file; on success the texture takes the image's size and pixels, as the engine does.
        // Anything BigGustave cannot read leaves the texture as it was and returns false.
        public bool LoadImage(byte[] data)
        {
            Png png;
            try
            {
                png = Png.Open(data);
            }
            catch (Exception)
            {
                return false;
            }

            Resize(png.Width, png.Height);
            format = TextureFormat.ARGB32;
            for (int y = 0; y < png.Height; y++)
            {
                for (int x = 0; x < png.Width; x++)
                {
                    // PNG rows run top to bottom; texture rows run bottom to top.
                    Pixel p = png.GetPixel(x, png.Height - 1 - y);
                    pixels[y * pixelWidth + x] = new Color32(p.R, p.G, p.B, p.A);
                }
            }
            return true;
        }

        public void SetPixel(int x, int y, Color color)
        {
            pixels[y * pixelWidth + x] = color;
        }

        // The engine uploads the pixels to the graphics card here; without one the pixel buffer is the
        // only copy, so SetPixel and ReadPixels are already in effect.
        public void Apply()
        {
        }

        // Copies the given rectangle of RenderTexture.active (pixels, origin bottom-left) to (destX, destY).
        // Parts falling outside either texture are skipped. With no active render texture the engine reads
        // the screen, which the stand-in does not have; then nothing is copied.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            RenderTexture rt = RenderTexture.active;
            if (rt == null)
            {
                return;
            }
            int sx0 = (int)source.x;
            int sy0 = (int)source.y;
            int w = (int)source.width;
            int h = (int)source.height;
            for (int j = 0; j < h; j++)
            {
                for (int i = 0; i < w; i++)
                {
                    int sx = sx0 + i;
                    int sy = sy0 + j;
                    int dx = destX + i;
                    int dy = destY + j;
                    if (sx < 0 || sy < 0 || sx >= rt.width || sy >= rt.height)
                    {
                        continue;
                    }
                    if (dx < 0 || dy < 0 || dx >= pixelWidth || dy >= pixelHeight)
                    {
                        continue;
                    }
                    pixels[dy * pixelWidth + dx] = rt.pixels[sy * rt.width + sx];
                }
            }
        }

        // RGB24 textures are written without an alpha channel, the others with one.
        public byte[] EncodeToPNG()
        {
            bool hasAlpha = format != TextureFormat.RGB24;
            PngBuilder builder = PngBuilder.Create(pixelWidth, pixelHeight, hasAlpha);
            for (int y = 0; y < pixelHeight; y++)
            {
                for (int x = 0; x < pixelWidth; x++)
                {
                    Color32 c = pixels[y * pixelWidth + x];
                    builder.SetPixel(new Pixel(c.r, c.g, c.b, hasAlpha ? c.a : (byte)255, false), x, pixelHeight - 1 - y);
                }
            }
            return builder.Save();
        }
    }

    public class RenderTexture : Texture
    {
        internal Color[] pixels;

        public RenderTexture(int width, int height, int depth)
        {
            pixelWidth = width;
            pixelHeight = height;
            pixels = new Color[width * height];
        }

        public static RenderTexture active { get; set; }

        // What a camera rendering into this texture leaves behind: the stand-in draws nothing, so a
        // render comes down to clearing to the camera's background colour.
        internal void Fill(Color c)
        {
            for (int i = 0; i < pixels.Length; i++)
            {
                pixels[i] = c;
            }
        }
    }

    // Nothing is drawn, so a sprite keeps nothing of its texture.
    public sealed class Sprite : Object
    {
        Sprite()
        {
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite();
        }
    }

    public class TextAsset : Object
    {
        readonly string content;

        public TextAsset() : this("")
        {
        }

        public TextAsset(string text)
        {
            content = text ?? "";
        }

        public string text { get { return content; } }

        public override string ToString() { return content; }
    }

    public class Font : Object
    {
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

        // There are no shader files, so every name the code asks for exists; the same name gives the same shader.
        public static Shader Find(string name)
        {
            Shader shader;
            if (!shaders.TryGetValue(name, out shader))
            {
                shader = new Shader();
                shader.name = name;
                shaders[name] = shader;
            }
            return shader;
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        readonly Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Shader shader { get; set; }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        // Every material has _MainTex and _Color; the masking shaders (their names say "Mask") also have
        // _MaskTex; any other property exists once something has been set on it.
        public bool HasProperty(string name)
        {
            if (name == "_MainTex" || name == "_Color")
            {
                return true;
            }
            if (name == "_MaskTex" && shader != null && shader.name.Contains("Mask"))
            {
                return true;
            }
            return textures.ContainsKey(name) || vectors.ContainsKey(name);
        }

        public Texture GetTexture(string name)
        {
            Texture texture;
            return textures.TryGetValue(name, out texture) ? texture : null;
        }

        public void SetTexture(string name, Texture value) { textures[name] = value; }

        public Vector4 GetVector(string name)
        {
            Vector4 v;
            return vectors.TryGetValue(name, out v) ? v : Vector4.zero;
        }

        public void SetVector(string name, Vector4 value) { vectors[name] = value; }

        // As in the engine, a texture's scale and offset live in the vector "<name>_ST" (x, y scale; z, w offset).
        Vector4 GetST(string name)
        {
            Vector4 st;
            return vectors.TryGetValue(name + "_ST", out st) ? st : new Vector4(1f, 1f, 0f, 0f);
        }

        public Vector2 GetTextureOffset(string name)
        {
            Vector4 st = GetST(name);
            return new Vector2(st.z, st.w);
        }

        public void SetTextureOffset(string name, Vector2 value)
        {
            Vector4 st = GetST(name);
            vectors[name + "_ST"] = new Vector4(st.x, st.y, value.x, value.y);
        }

        public Vector2 GetTextureScale(string name)
        {
            Vector4 st = GetST(name);
            return new Vector2(st.x, st.y);
        }

        public void SetTextureScale(string name, Vector2 value)
        {
            Vector4 st = GetST(name);
            vectors[name + "_ST"] = new Vector4(value.x, value.y, st.z, st.w);
        }
    }

    // Values for a renderer's shader; nothing is drawn, so it keeps none.
    public sealed class MaterialPropertyBlock
    {
        public void SetFloat(string name, float value) { }
        public void SetVector(string name, Vector4 value) { }
    }

    public sealed class AudioClip : Object
    {
        AudioClip()
        {
        }

        public float length { get; private set; }

        // There is no audio decoder: a clip is its name and its play length.
        internal static AudioClip CreatePlaceholder(string name, float length)
        {
            AudioClip clip = new AudioClip();
            clip.name = name;
            clip.length = length;
            return clip;
        }
    }

    public class AssetBundle : Object
    {
        Object main;
        Dictionary<string, Object> assets;

        internal AssetBundle(Object mainAsset, Dictionary<string, Object> assets)
        {
            main = mainAsset;
            this.assets = assets ?? new Dictionary<string, Object>();
        }

        public Object mainAsset { get { return main; } }

        // The stand-in's own plain bundle format: one text line an asset, "<asset name> <Resources path>", the
        // first being the main asset; each asset is the blank placeholder of the kind its path names.
        internal static AssetBundle FromPlainFormat(byte[] data)
        {
            Object first = null;
            Dictionary<string, Object> assets = new Dictionary<string, Object>();
            foreach (string line in System.Text.Encoding.UTF8.GetString(data).Split('\n'))
            {
                string[] parts = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
                Object asset = parts.Length == 2 ? Resources.Placeholder(parts[1], typeof(Object)) : null;
                if (asset == null)
                {
                    continue;
                }
                asset.name = parts[0];
                assets[parts[0]] = asset;
                first = first ?? asset;
            }
            return first == null ? null : new AssetBundle(first, assets);
        }

        // The asset of that name, if it is of the requested type; otherwise null.
        public Object LoadAsset(string name, Type type)
        {
            Object asset;
            if (assets.TryGetValue(name, out asset) && type.IsInstanceOfType(asset))
            {
                return asset;
            }
            return null;
        }
    }
}

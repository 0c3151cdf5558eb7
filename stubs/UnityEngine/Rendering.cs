// Stand-in for the Unity engine: camera, renderers, materials, sprites, textures and text assets.
// Nothing is drawn; these hold values, and the camera maps screen pixels to world units.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine;

// Orthographic, 640 x 1136 pixels, 100 pixels a unit, centred on the camera's position.
public class Camera : Behaviour
{
    const float PixelsPerUnit = 100f;
    public bool orthographic = true;
    public float orthographicSize = 5.68f;
    public RenderTexture targetTexture;
    public int pixelWidth => 640;
    public int pixelHeight => 1136;

    /// <summary>
    /// Returns the first enabled camera on an active object, whatever its tag; Unity's Camera.main
    /// returns only a camera tagged MainCamera.
    /// </summary>
    public static Camera main =>
        EngineHost.scene.Where(g => g.activeInHierarchy).SelectMany(g => g.comps).OfType<Camera>().FirstOrDefault(c => c.enabled);

    /// <summary>
    /// Uses a fixed 100 pixels a unit and ignores orthographicSize and the camera's rotation; Unity
    /// scales by orthographicSize, so changing that field moves Unity's mapping but not this one
    /// (the default 5.68 equals 1136 / 2 / 100).
    /// </summary>
    public Vector3 ScreenToWorldPoint(Vector3 s)
    {
        Vector3 p = transform.position;
        return new Vector3(p.x + (s.x - pixelWidth / 2f) / PixelsPerUnit, p.y + (s.y - pixelHeight / 2f) / PixelsPerUnit, p.z + s.z);
    }
    public Vector3 WorldToScreenPoint(Vector3 w)
    {
        Vector3 p = transform.position;
        return new Vector3((w.x - p.x) * PixelsPerUnit + pixelWidth / 2f, (w.y - p.y) * PixelsPerUnit + pixelHeight / 2f, w.z - p.z);
    }
    public void Render() { }
}

public class Renderer : Component
{
    public bool enabled { get; set; } = true;
    public Material sharedMaterial { get; set; }
    [NonSerialized] bool ownMaterial;
    // The renderer's own copy, made on first read (a new one if it had none).
    public Material material
    {
        get
        {
            if (!ownMaterial)
            {
                sharedMaterial = sharedMaterial is null ? new Material((Shader)null) : new Material(sharedMaterial);
                ownMaterial = true;
            }
            return sharedMaterial;
        }
        set { sharedMaterial = value; ownMaterial = true; }
    }
}

public class MeshRenderer : Renderer { }
public class TrailRenderer : Renderer { }

public class SpriteRenderer : Renderer
{
    public Sprite sprite { get; set; }
    public Color color { get; set; } = Color.white;
}

public class Shader : Object
{
    Shader() { }
    /// <summary>
    /// Always returns a new shader with the asked name; Unity's Shader.Find returns null for a name
    /// it doesn't know.
    /// </summary>
    public static Shader Find(string name) => new Shader { name = name };
}

public class Material : Object
{
    readonly Dictionary<string, Color> colors = new();
    public Shader shader;
    public Material(Shader shader) { this.shader = shader; name = "Material"; }
    public Material(Material source)
    {
        shader = source.shader; color = source.color; name = source.name;
        foreach (var kv in source.colors) colors[kv.Key] = kv.Value;
    }
    public Color color { get; set; } = Color.white;
    public void SetColor(string propertyName, Color value)
    {
        colors[propertyName] = value;
        if (propertyName == "_Color") color = value;
    }
}

public class Sprite : Object
{
    Sprite() { }
    public Texture2D texture { get; private set; }
    /// <summary>
    /// rect and pivot are ignored here; Unity uses them as the sprite's area and pivot.
    /// </summary>
    public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) =>
        new Sprite { texture = texture, name = texture?.name ?? "" };
}

public class TextMesh : Component
{
    public string text { get; set; } = "";
    public Color color { get; set; } = Color.white;
}

public class TextAsset : Object
{
    public TextAsset() : this("") { }
    public TextAsset(string text) { this.text = text; }
    public string text { get; }
}

public class Texture : Object
{
    public int width { get; protected set; }
    public int height { get; protected set; }
}

public class RenderTexture : Texture
{
    public static RenderTexture active { get; set; }
    public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
}

// Pixels stay blank (black): nothing is ever drawn into them.
public class Texture2D : Texture
{
    public TextureFormat format { get; }
    public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
    public Texture2D(int width, int height, TextureFormat format, bool mipChain)
    {
        this.width = Math.Max(1, width); this.height = Math.Max(1, height); this.format = format;
    }
    public void ReadPixels(Rect source, int destX, int destY) { }
    public void Apply() { }

    // Size from a PNG header, else 1 x 1.
    internal static Texture2D FromBytes(byte[] data)
    {
        bool png = data != null && data.Length >= 24 && data[0] == 137 && data[1] == 80 && data[2] == 78 && data[3] == 71;
        return new Texture2D(png ? BigEndian(data, 16) : 1, png ? BigEndian(data, 20) : 1);
    }
    static int BigEndian(byte[] b, int i) => b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3];

    // A valid PNG of the blank pixels: 8-bit RGB for RGB24, RGBA otherwise (opaque black).
    public byte[] EncodeToPNG()
    {
        int bpp = format == TextureFormat.RGB24 ? 3 : 4, row = width * bpp + 1;
        var raw = new byte[row * height];
        if (bpp == 4)
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++) raw[y * row + 1 + x * 4 + 3] = 255;
        var z = new MemoryStream();
        using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true)) zs.Write(raw, 0, raw.Length);
        var ihdr = new byte[13];
        Put(ihdr, 0, (uint)width); Put(ihdr, 4, (uint)height);
        ihdr[8] = 8; ihdr[9] = (byte)(bpp == 3 ? 2 : 6);
        var png = new MemoryStream();
        png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
        Chunk(png, "IHDR", ihdr);
        Chunk(png, "IDAT", z.ToArray());
        Chunk(png, "IEND", new byte[0]);
        return png.ToArray();
    }

    static void Put(byte[] b, int i, uint v) { b[i] = (byte)(v >> 24); b[i + 1] = (byte)(v >> 16); b[i + 2] = (byte)(v >> 8); b[i + 3] = (byte)v; }

    static void Chunk(Stream s, string type, byte[] data)
    {
        var head = new byte[8];
        Put(head, 0, (uint)data.Length);
        for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
        s.Write(head); s.Write(data);
        uint crc = 0xFFFFFFFF;
        crc = Crc(crc, head, 4, 4); crc = Crc(crc, data, 0, data.Length);
        var tail = new byte[4]; Put(tail, 0, crc ^ 0xFFFFFFFF);
        s.Write(tail);
    }

    // CRC-32 (reflected polynomial 0xEDB88320), bit by bit.
    static uint Crc(uint crc, byte[] b, int start, int count)
    {
        for (int i = start; i < start + count; i++)
        {
            crc ^= b[i];
            for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
        }
        return crc;
    }
}

// Stand-in for Unity's rendering, animation, audio and physics classes. They keep the values set on
// them; drawing, sound and collisions are not rebuilt (a test calls a trigger handler itself).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public enum TextureFormat { RGB24, RGBA32 }
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
        public FilterMode filterMode;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }
        /// <summary>
        /// Does nothing here, unlike Unity, which copies pixels from the active render target into
        /// the texture; Apply is empty too.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }

        // A blank image of the texture's size, as a real PNG file.
        public byte[] EncodeToPNG()
        {
            // Every row is a zero filter byte followed by zero colour bytes, so the file is all
            // black whatever was drawn. Unity instead encodes the texture's real pixels.
            MemoryStream raw = new MemoryStream();
            using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Fastest, true))
            {
                byte[] row = new byte[1 + width * 3];
                for (int y = 0; y < height; y++) z.Write(row, 0, row.Length);
            }
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            byte[] header = new byte[13];
            BigEndian(header, 0, (uint)width);
            BigEndian(header, 4, (uint)height);
            header[8] = 8;
            header[9] = 2;
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", raw.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] buf = new byte[12 + data.Length];
            BigEndian(buf, 0, (uint)data.Length);
            for (int i = 0; i < 4; i++) buf[4 + i] = (byte)type[i];
            Array.Copy(data, 0, buf, 8, data.Length);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < 8 + data.Length; i++)
            {
                crc ^= buf[i];
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            BigEndian(buf, 8 + data.Length, ~crc);
            s.Write(buf, 0, buf.Length);
        }

        static void BigEndian(byte[] buf, int at, uint v)
        {
            buf[at] = (byte)(v >> 24); buf[at + 1] = (byte)(v >> 16); buf[at + 2] = (byte)(v >> 8); buf[at + 3] = (byte)v;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            return new Sprite { texture = texture, rect = rect };
        }
    }

    public class Shader : Object { }

    public class Material : Object
    {
        Dictionary<string, object> m_Values = new Dictionary<string, object>();
        public Texture mainTexture;
        public Color color = new Color(1, 1, 1, 1);
        public Material(Material source) { mainTexture = source.mainTexture; color = source.color; m_Values = new Dictionary<string, object>(source.m_Values); }
        public Material(Shader shader) { }
        public void SetFloat(string name, float value) { m_Values[name] = value; }
        public void SetTexture(string name, Texture value) { m_Values[name] = value; }
        public void SetTextureOffset(string name, Vector2 value) { m_Values[name + "_ST"] = value; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
    }
    public class LineRenderer : Renderer { }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play(bool withChildren) { isPlaying = true; }
        public void Stop(bool withChildren) { isPlaying = false; }
    }

    public class Camera : Behaviour
    {
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public float orthographicSize = 5f;
        // No projection is rebuilt: screen and world points are the same.
        public Vector3 WorldToScreenPoint(Vector3 position) { return position; }
        public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
    }

    public class Light : Behaviour
    {
        public Color color = new Color(1, 1, 1, 1);
        public float intensity = 1f;
    }

    public class RuntimeAnimatorController : Object { }

    public class Animator : Behaviour
    {
        Dictionary<string, object> m_Values = new Dictionary<string, object>();
        public RuntimeAnimatorController runtimeAnimatorController;

        /// <summary>
        /// string.GetHashCode is randomized per process on this runtime, so hashes match only
        /// within one run, unlike Unity's fixed StringToHash.
        /// </summary>
        public static int StringToHash(string name) { return name.GetHashCode(); }
        public void SetBool(string name, bool value) { m_Values[name] = value; }
        public bool GetBool(string name) { return m_Values.TryGetValue(name, out object v) && (bool)v; }
        public void SetInteger(string name, int value) { m_Values[name] = value; }
        public int GetInteger(string name) { return m_Values.TryGetValue(name, out object v) ? (int)v : 0; }
        /// <summary>
        /// Both Play overloads change nothing in this stub, unlike Unity, which switches to the
        /// named state.
        /// </summary>
        public void Play(string stateName) { }
        public void Play(int stateNameHash, int layer, float normalizedTime) { }
    }

    public class Animation : Behaviour { }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool isPlaying { get; private set; }
        /// <summary>The clips started with PlayOneShot, with their volume scale.</summary>
        public readonly List<KeyValuePair<AudioClip, float>> oneShots = new List<KeyValuePair<AudioClip, float>>();
        public void Play() { isPlaying = clip != null; }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip clip, float volumeScale) { oneShots.Add(new KeyValuePair<AudioClip, float>(clip, volumeScale)); }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
    }
    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
    }

    [Flags]
    public enum RigidbodyConstraints { None = 0, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126 }

    public class Rigidbody : Component
    {
        public RigidbodyConstraints constraints;
        public bool isKinematic;
    }

    // An asset bundle is what a server would send; none is served here, so none is ever made.
    public class AssetBundle : Object
    {
        public Object LoadAsset(string name) { return null; }
    }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class GUIStyleState { public Color textColor; }
    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }
    public static class GUI
    {
        /// <summary>
        /// Draws nothing, unlike Unity's GUI.Label.
        /// </summary>
        public static void Label(Rect position, string text, GUIStyle style) { }
    }
}

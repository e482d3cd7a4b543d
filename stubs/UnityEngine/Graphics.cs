// Stand-in for the Unity engine's textures, camera, physics, renderers, sound, animation and GUI (nothing is drawn).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BigGustave;

namespace UnityEngine
{
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
    }

    /// <summary>Pixels are stored bottom row first, as Unity does.</summary>
    public class Texture2D : Texture
    {
        Color32[] pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }

        /// <summary>
        /// Format and mipmap are ignored, so every texture holds 32-bit pixels with no mip levels,
        /// where Unity allocates the format it is asked for.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width;
            this.height = height;
            pixels = new Color32[width * height];
        }

        public Color32[] GetPixels32() => (Color32[])pixels.Clone();

        public void SetPixels32(Color32[] colors) => pixels = (Color32[])colors.Clone();

        /// <summary>
        /// Empty because pixels live only in the array; in Unity, Apply uploads the changed pixels
        /// to the GPU.
        /// </summary>
        public void Apply() { }

        // No renderer draws the screen, so what is read is blank (black).
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
            for (int y = 0; y < (int)source.height && destY + y < height; y++)
                for (int x = 0; x < (int)source.width && destX + x < width; x++)
                    pixels[(destY + y) * width + destX + x] = new Color32(0, 0, 0, 255);
        }

        /// <summary>
        /// Only PNG data is read here, and true is returned whenever decoding gets through; Unity
        /// also accepts JPG data and returns false for data it cannot load.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            Png png = Png.Open(data);
            width = png.Width;
            height = png.Height;
            pixels = new Color32[width * height];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    Pixel p = png.GetPixel(x, height - 1 - y);
                    pixels[y * width + x] = new Color32(p.R, p.G, p.B, p.A);
                }
            return true;
        }

        public byte[] EncodeToPNG()
        {
            var builder = PngBuilder.Create(width, height, true);
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    Color32 c = pixels[y * width + x];
                    builder.SetPixel(new Pixel(c.r, c.g, c.b, c.a, false), x, height - 1 - y);
                }
            using var stream = new MemoryStream();
            builder.Save(stream);
            return stream.ToArray();
        }
    }

    public struct WebCamDevice
    {
        public string name;
        public bool isFrontFacing;
        /// <summary>The image that this device delivers as its frames, and the angle it reports.</summary>
        public string imageFile;
        public int rotationAngle;
    }

    /// <summary>Delivers its device's image as every frame; 16 pixels wide until it plays, as a camera that has no frame yet.</summary>
    public class WebCamTexture : Texture
    {
        public static WebCamDevice[] devices = new WebCamDevice[0];
        WebCamDevice device;
        Texture2D frame;
        int playedAt;

        /// <summary>
        /// The requested width, height and frame rate are ignored; the size comes from the device's
        /// image file once frames are delivered.
        /// </summary>
        public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight, int requestedFPS)
        {
            device = devices.First(d => d.name == deviceName);
            name = deviceName;
        }

        public bool isPlaying { get; private set; }
        // Like a device, the first frame arrives on the frame after Play; until then the angle and size are placeholders.
        bool delivering => isPlaying && Time.frameCount > playedAt;
        public int videoRotationAngle => delivering ? device.rotationAngle : 0;
        public override int width => delivering ? frame.width : 16;
        public override int height => delivering ? frame.height : 16;

        public void Play()
        {
            if (frame is null)
            {
                frame = new Texture2D(1, 1);
                frame.LoadImage(File.ReadAllBytes(device.imageFile));
            }
            if (!isPlaying) playedAt = Time.frameCount;
            isPlaying = true;
            Debug.Log("Camera on: " + name);
        }

        public void Stop()
        {
            if (isPlaying) Debug.Log("Camera off: " + name);
            isPlaying = false;
        }

        public Color32[] GetPixels32() => frame.GetPixels32();

        internal override void OnDestroyed()
        {
            Stop();
            base.OnDestroyed();
        }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
    }

    /// <summary>Orthographic, looking along its forward axis, drawing into rect (a fraction of the screen).</summary>
    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5;
        public Rect rect = new Rect(0, 0, 1, 1);
        public int cullingMask = -1;

        /// <summary>
        /// Takes the first camera that Engine.Live yields, with no check of the MainCamera tag that
        /// Unity's Camera.main requires.
        /// </summary>
        public static Camera main => Engine.Live<Camera>().FirstOrDefault();
        public static Camera[] allCameras => Engine.Live<Camera>().ToArray();

        Rect Pixels => new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height);

        /// <summary>
        /// Always projects orthographically, even when orthographic is false, whereas Unity casts
        /// perspective rays from the camera's position in that case.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 p)
        {
            Rect px = Pixels;
            float halfH = orthographicSize, halfW = halfH * px.width / px.height;
            var local = new Vector3(((p.x - px.x) / px.width * 2 - 1) * halfW, ((p.y - px.y) / px.height * 2 - 1) * halfH, 0);
            return new Ray(transform.position + transform.rotation * local, transform.rotation * Vector3.forward);
        }

        public Vector3 WorldToScreenPoint(Vector3 world)
        {
            Rect px = Pixels;
            float halfH = orthographicSize, halfW = halfH * px.width / px.height;
            Vector3 local = Quaternion.Inverse(transform.rotation) * (world - transform.position);
            return new Vector3(px.x + (local.x / halfW + 1) * 0.5f * px.width, px.y + (local.y / halfH + 1) * 0.5f * px.height, local.z);
        }
    }

    public class Collider : Behaviour { }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    public class Collider2D : Behaviour { }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public static class Physics
    {
        /// <summary>Hits the nearest enabled BoxCollider (axis-aligned) on a layer in the mask.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask)
        {
            hit = new RaycastHit { distance = float.MaxValue };
            foreach (var box in Engine.Live<BoxCollider>())
            {
                if ((layerMask & (1 << box.gameObject.layer)) == 0) continue;
                Vector3 c = box.transform.TransformPoint(box.center), e = Vector3.Scale(box.size, box.transform.lossyScale) * 0.5f;
                // near starts at 0, so a ray whose origin lies inside a box hits it at distance 0
                // with the origin as the point; Unity's Physics.Raycast does not report colliders
                // that the ray starts inside.
                float near = 0, far = maxDistance;
                bool miss = false;
                for (int i = 0; i < 3 && !miss; i++)
                {
                    float o = Axis(ray.origin, i), d = Axis(ray.direction, i), lo = Axis(c, i) - Math.Abs(Axis(e, i)), hi = Axis(c, i) + Math.Abs(Axis(e, i));
                    if (Math.Abs(d) < 1e-9f) { miss = o < lo || o > hi; continue; }
                    float t1 = (lo - o) / d, t2 = (hi - o) / d;
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                    miss = near > far;
                }
                if (!miss && near < hit.distance)
                    hit = new RaycastHit { distance = near, point = ray.origin + ray.direction * near, collider = box };
            }
            return hit.collider is not null;
        }

        static float Axis(Vector3 v, int i) => i == 0 ? v.x : i == 1 ? v.y : v.z;
    }

    public static class Physics2D
    {
        /// <summary>Sends OnTriggerStay2D to both objects of every overlapping pair of enabled circles.</summary>
        internal static void Step()
        {
            // Every overlapping pair gets OnTriggerStay2D, with no check for a trigger flag or a
            // Rigidbody2D and no Enter or Exit messages, unlike Unity.
            var circles = Engine.Live<CircleCollider2D>().Select(c =>
            {
                Vector3 s = c.transform.lossyScale;
                return (c, p: (Vector2)c.transform.position, r: c.radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)));
            }).ToList();
            for (int i = 0; i < circles.Count; i++)
                for (int j = i + 1; j < circles.Count; j++)
                {
                    var (a, b) = (circles[i], circles[j]);
                    if ((a.p - b.p).magnitude > a.r + b.r || !a.c.enabled || !b.c.enabled) continue;
                    a.c.gameObject.SendMessage("OnTriggerStay2D", b.c);
                    b.c.gameObject.SendMessage("OnTriggerStay2D", a.c);
                }
        }
    }

    public class Material : Object
    {
        public Texture mainTexture;
        public Color color = Color.white;
        public int renderQueue = 2000;
        public Vector2 mainTextureScale = Vector2.one, mainTextureOffset;

        /// <summary>
        /// The property name is ignored, so any name sets the main texture's scale or offset; Unity
        /// sets the named property.
        /// </summary>
        public void SetTextureScale(string propertyName, Vector2 scale) => mainTextureScale = scale;
        public void SetTextureOffset(string propertyName, Vector2 offset) => mainTextureOffset = offset;
    }

    public class Renderer : Behaviour
    {
        public Material material = new Material();
        public int sortingOrder;

        internal override void CloneReset()
        {
            base.CloneReset();
            material = Instantiate(material);
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class ParticleSystem : Behaviour
    {
        [Obsolete("use emission.enabled")] public bool enableEmission = true;
        [Obsolete("use emission.rateOverTime")] public float emissionRate;
        [Obsolete("use main.startColor")] public Color startColor = Color.white;

        public void Clear() => Debug.Log("Particles cleared: " + name);
    }

    /// <summary>Play(state) sends that state's events, (time, message) pairs set by the scene, to its object at their times.</summary>
    public class Animator : Behaviour
    {
        public Dictionary<string, (float time, string message)[]> events = new Dictionary<string, (float, string)[]>();
        (float time, string message)[] playing = new (float, string)[0];
        float clock;
        int next;

        public void Play(string stateName)
        {
            Debug.Log("Animator plays " + stateName);
            playing = events.TryGetValue(stateName, out var e) ? e : new (float, string)[0];
            clock = 0;
            next = 0;
        }

        void Update()
        {
            clock += Time.deltaTime;
            while (next < playing.Length && playing[next].time <= clock) gameObject.SendMessage(playing[next++].message);
        }
    }

    public class AudioClip : Object
    {
        public float length;
        public int frequency;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, frequency = frequency, length = lengthSamples / (float)frequency };
    }

    /// <summary>Plays for its clip's length from when Play is called; prints what it plays.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        float endTime = -1;

        public bool isPlaying => Time.time < endTime;

        public void Play() => Play(0);

        public void Play(ulong delay)
        {
            endTime = Time.time + delay / 44100f + clip.length;
            Debug.Log("Sound: " + clip.name);
        }

        public void Stop()
        {
            if (isPlaying) Debug.Log("Sound stopped: " + clip.name);
            endTime = -1;
        }
    }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState();
    }

    public static class GUI
    {
        /// <summary>
        /// Draws nothing, where Unity draws the label on screen.
        /// </summary>
        public static void Label(Rect position, string text, GUIStyle style) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>
        /// The type is ignored and no component gets added, unlike Unity, where adding a component
        /// that carries this attribute also adds the required one.
        /// </summary>
        public RequireComponent(Type type) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }
}

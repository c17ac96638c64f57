// Stand-in for the Unity engine's media: textures (PNG through StbImageSharp / StbImageWriteSharp),
// audio clips holding real samples, an AudioSource that logs what it plays, and the device inputs:
// IXNENO_MICROPHONES (names, comma-separated; default one "Built-in Microphone"), IXNENO_MIC_WAV
// (a WAV file that plays as the captured sound, else silence), IXNENO_CAMERA_PNG (the camera's frame).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Texture : Object { public virtual int width { get; protected set; } public virtual int height { get; protected set; } }

    public class Texture2D : Texture
    {
        Color[] pixels;
        public Texture2D(int width, int height) { this.width = width; this.height = height; pixels = new Color[width * height]; }
        internal static Texture2D ErrorTexture() { var t = new Texture2D(8, 8); t.SetPixels(Enumerable.Repeat(new Color(1, 0, 1), 64).ToArray()); return t; }
        public Color[] GetPixels() => (Color[])pixels.Clone();
        public void SetPixels(Color[] p) { if (p.Length != width * height) throw new ArgumentException("SetPixels: wrong size"); pixels = (Color[])p.Clone(); }
        /// <summary>
        /// Apply does nothing here because GetPixels reads the array directly, while in Unity it
        /// uploads the pixels to the GPU.
        /// </summary>
        public void Apply() { }
        /// <summary>Decodes a PNG or JPEG; rows bottom-up as Unity keeps them.</summary>
        public bool LoadImage(byte[] data)
        {
            try
            {
                var img = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
                width = img.Width; height = img.Height; pixels = new Color[width * height];
                for (int y = 0; y < height; y++)
                    for (int x = 0; x < width; x++)
                    {
                        int i = ((height - 1 - y) * width + x) * 4;
                        pixels[y * width + x] = new Color(img.Data[i] / 255f, img.Data[i + 1] / 255f, img.Data[i + 2] / 255f, img.Data[i + 3] / 255f);
                    }
                return true;
            }
            catch (Exception) { return false; }
        }
        public byte[] EncodeToPNG()
        {
            var data = new byte[width * height * 4];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    var c = pixels[y * width + x]; int i = ((height - 1 - y) * width + x) * 4;
                    data[i] = B(c.r); data[i + 1] = B(c.g); data[i + 2] = B(c.b); data[i + 3] = B(c.a);
                }
            using var ms = new MemoryStream();
            new StbImageWriteSharp.ImageWriter().WritePng(data, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms);
            return ms.ToArray();
        }
        static byte B(float f) => (byte)Math.Round(Mathf.Clamp01(f) * 255);
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; internal set; }
        public Rect rect { get; private set; }
        public static Sprite Create(Texture2D t, Rect r, Vector2 pivot) => new Sprite { texture = t, rect = r, name = t.name };
    }

    public struct WebCamDevice { public string name; }
    public class WebCamTexture : Texture
    {
        readonly Texture2D frame;
        /// <summary>
        /// There is always one device, named Camera, unlike Unity, which lists the machine's
        /// cameras.
        /// </summary>
        public static WebCamDevice[] devices => new[] { new WebCamDevice { name = "Camera" } };
        public bool isPlaying { get; private set; }
        public bool videoVerticallyMirrored => false;
        public WebCamTexture(string device, int requestedWidth, int requestedHeight)
        {
            var png = Environment.GetEnvironmentVariable("IXNENO_CAMERA_PNG");
            frame = new Texture2D(requestedWidth / 8, requestedHeight / 8);
            if (png != null && File.Exists(png)) frame.LoadImage(File.ReadAllBytes(png));
            width = frame.width; height = frame.height;
        }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public Color[] GetPixels() => frame.GetPixels();
    }

    public class AudioClip : Object
    {
        float[] data;
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length => frequency == 0 ? 0 : (float)samples / frequency;
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, data = new float[lengthSamples * channels] };
        public bool GetData(float[] target, int offset)
        {
            for (int i = 0; i < target.Length; i++) target[i] = data.Length == 0 ? 0 : data[(offset * channels + i) % data.Length];
            return true;
        }
        public bool SetData(float[] source, int offset)
        {
            // Samples past the clip's end are dropped here, while Unity wraps them round to the
            // start.
            for (int i = 0; i < source.Length && offset * channels + i < data.Length; i++) data[offset * channels + i] = source[i];
            return true;
        }
        /// <summary>Reads a PCM WAV file through NAudio.</summary>
        internal static AudioClip FromWav(byte[] wav, string name)
        {
            using var reader = new NAudio.Wave.WaveFileReader(new MemoryStream(wav));
            var all = new List<float>(); var buf = new byte[4096]; int n;
            while ((n = reader.Read(buf, 0, buf.Length)) > 0)
                for (int i = 0; i + 1 < n; i += 2) all.Add(BitConverter.ToInt16(buf, i) / 32768f);
            var clip = Create(name, all.Count / reader.WaveFormat.Channels, reader.WaveFormat.Channels, reader.WaveFormat.SampleRate, false);
            clip.SetData(all.ToArray(), 0);
            return clip;
        }
    }

    public class AudioSource : Behaviour
    {
        float startedAt = -1;
        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        /// <summary>
        /// Play only notes the start time and logs, so no sound is produced and volume is never
        /// read.
        /// </summary>
        public void Play() { startedAt = Time.unscaledTime; Debug.Log(clip == null ? "AudioSource: no clip" : $"AudioSource plays {clip.name} ({clip.length:0.00} s)"); }
        public void Stop() => startedAt = -1;
        /// <summary>
        /// Loop is ignored, so playback counts as over once clip.length has passed, while a looping
        /// Unity source keeps playing.
        /// </summary>
        public bool isPlaying => clip != null && startedAt >= 0 && Time.unscaledTime - startedAt < clip.length;
    }

    public static class Microphone
    {
        static readonly Dictionary<string, (AudioClip clip, float start, bool loop)> recording = new Dictionary<string, (AudioClip, float, bool)>();
        public static string[] devices => (Environment.GetEnvironmentVariable("IXNENO_MICROPHONES") ?? "Built-in Microphone").Split(',', StringSplitOptions.RemoveEmptyEntries);
        public static AudioClip Start(string device, bool loop, int lengthSec, int frequency)
        {
            var clip = AudioClip.Create(device ?? devices.FirstOrDefault(), lengthSec * frequency, 1, frequency, false);
            var wav = Environment.GetEnvironmentVariable("IXNENO_MIC_WAV");
            if (wav != null && File.Exists(wav))
            {
                var sound = AudioClip.FromWav(File.ReadAllBytes(wav), "mic");
                var src = new float[sound.samples * sound.channels]; sound.GetData(src, 0);
                var dst = new float[clip.samples]; double step = (double)sound.frequency / frequency;
                for (int i = 0; i < dst.Length && (int)(i * step) * sound.channels < src.Length; i++) dst[i] = src[(int)(i * step) * sound.channels];
                clip.SetData(dst, 0);
            }
            recording[device ?? ""] = (clip, Time.unscaledTime, loop);
            return clip;
        }
        public static void End(string device) => recording.Remove(device ?? "");
        public static int GetPosition(string device)
        {
            var r = device == null ? recording.Values.FirstOrDefault() : recording.GetValueOrDefault(device);
            if (r.clip == null) return 0;
            int pos = (int)((Time.unscaledTime - r.start) * r.clip.frequency);
            return r.loop ? pos % r.clip.samples : Math.Min(pos, r.clip.samples);
        }
    }
}

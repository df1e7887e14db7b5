// Stand-in for Unity's media types (Unity engine): textures, sprites, camera, audio and the Android bridge, as blank placeholders that keep their state.
using System;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        static Texture2D white;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public static Texture2D whiteTexture => white ??= new Texture2D(4, 4) { name = "UnityWhite" };

        // Takes the size from a PNG or JPEG header (no pixels are kept); false when the data is neither.
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 24) return false;
            if (data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                width = Be(data, 16, 4);
                height = Be(data, 20, 4);
                return true;
            }
            for (int i = 2; data[0] == 0xFF && data[1] == 0xD8 && i + 9 < data.Length; i += 2 + Be(data, i + 2, 2))
            {
                if (data[i] != 0xFF) return false;
                int m = data[i + 1];
                if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC)
                {
                    height = Be(data, i + 5, 2);
                    width = Be(data, i + 7, 2);
                    return true;
                }
            }
            return false;
        }

        static int Be(byte[] d, int at, int n)
        {
            int v = 0;
            for (int i = 0; i < n; i++) v = v << 8 | d[at + i];
            return v;
        }
    }

    public class RenderTexture : Texture
    {
        public int depth;

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, pivot = pivot };
        }
    }

    public class Camera : Behaviour
    {
        public RenderTexture targetTexture;
        public float orthographicSize = 5;
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    public enum AudioType { UNKNOWN = 0, MPEG = 13 }

    public enum FFTWindow { BlackmanHarris = 5 }

    public class AudioClip : Object
    {
        // Seconds; downloaded clips are not decoded, so of unknown length: they play until paused or stopped.
        public float length { get; internal set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = frequency > 0 ? (float)lengthSamples / frequency : 0 };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1;
        float startedAt = -1;
        bool paused;

        static float Now => Time.realtimeSinceStartup;

        // A clip stops by itself at its end unless it loops; a paused source is not playing.
        public bool isPlaying => startedAt >= 0 && !paused && clip != null && (loop || Now - startedAt <= clip.length);

        public void Play()
        {
            paused = false;
            startedAt = clip != null ? Now : -1;
        }

        public void Pause()
        {
            if (isPlaying) paused = true;
        }

        public void Stop() => startedAt = -1;

        // No audio output here: the shot plays over the current clip and leaves the source's state alone.
        public void PlayOneShot(AudioClip clip, float volumeScale) { }

        // There are no samples to analyse, so the spectrum is silent.
        public void GetSpectrumData(float[] samples, int channel, FFTWindow window) => Array.Clear(samples);
    }

    public class AndroidJavaObject
    {
        public T GetStatic<T>(string fieldName) => default;
    }

    // Inert: the platform is never Android here.
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { }
    }
}

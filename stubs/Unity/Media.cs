// Stand-in for Unity's media types (Unity engine): textures, sprites, camera, audio and the Android bridge, as blank placeholders that keep their state.
using System;

namespace UnityEngine
{
    public class Texture : Object { }

    public class Texture2D : Texture
    {
        static Texture2D white;

        public Texture2D(int width, int height) { }

        public static Texture2D whiteTexture => white ??= new Texture2D(4, 4);
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { }
    }

    public class Sprite : Object
    {
        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { rect = rect };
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

    public enum AudioType { MPEG }

    public enum FFTWindow { BlackmanHarris }

    public class AudioClip : Object
    {
        // Seconds; downloaded clips are not decoded, so of unknown length: they play until paused or stopped.
        public float length { get; internal set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1;
        float startedAt = -1;
        bool paused;

        // A clip stops by itself at its end unless it loops; a paused source is not playing.
        public bool isPlaying => startedAt >= 0 && !paused && clip != null && (loop || Time.time - startedAt <= clip.length);

        public void Play()
        {
            paused = false;
            startedAt = clip != null ? Time.time : -1;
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

// A plain stand-in for the Unity engine, which can't run here: sound, animation, lights and render
// settings keep the state that the game sets and reads, and draw or play nothing.
namespace UnityEngine
{
    public class AudioClip : Object { }

    public class Material : Object { }

    public class AudioSource : Component
    {
        public float volume = 1f;
        public AudioClip clip;
        public bool isPlaying { get; private set; }
        private bool paused;

        public void Play() => (isPlaying, paused) = (true, false);
        public void Stop() => (isPlaying, paused) = (false, false);
        public void Pause() => (isPlaying, paused) = (false, isPlaying);
        public void UnPause() => (isPlaying, paused) = (isPlaying || paused, false);
    }

    public static class AudioListener
    {
        public static float volume = 1f;
    }

    public class Animator : Component
    {
        public float speed = 1f;
    }

    public class Light : Component
    {
        public float intensity = 1f;
    }

    public static class RenderSettings
    {
        public static Material skybox;
        public static Color ambientLight;
        public static float reflectionIntensity = 1f;
        public static bool fog;
        public static float fogEndDistance = 300f;
    }
}

// Stand-in for the Unity engine: AudioClip (a named, empty clip) and AudioSource (play state only).
// No sound is decoded or played.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get { return 0f; } }
    }

    public class AudioSource : Behaviour
    {
        bool playing, paused;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool isPlaying { get { return playing && !paused && isActiveAndEnabled; } }

        public void Play() { playing = clip != null; paused = false; }
        public void Stop() { playing = false; paused = false; }
        public void Pause() { paused = true; }
        public void UnPause() { paused = false; }
        public void PlayOneShot(AudioClip clip) { }
    }
}

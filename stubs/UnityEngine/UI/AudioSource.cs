// Stand-in for UnityEngine.AudioSource: plays nothing; keeps volume, pitch and whether it is playing (until Stop or Pause, there being no clip to end).
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        [CoreState] private bool playing;

        private float _volume = 1f;

        public float volume { get { return _volume; } set { _volume = Mathf.Clamp01(value); } }
        public float pitch { get; set; } = 1f;
        public bool isPlaying { get { return playing && isActiveAndEnabled; } }

        public void Play() { playing = isActiveAndEnabled; }
        public void PlayDelayed(float delay) { Play(); }
        public void Pause() { playing = false; }
        public void Stop() { playing = false; }
    }
}

// Stand-in for Unity's AudioSource (engine stand-in): plays its clip for the clip's length in game time (for ever when looping); no sound is made.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        bool _playing;
        bool _paused;
        float _start;
        float _pausedAt;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public float pitch { get; set; } = 1f;

        public bool isPlaying
        {
            get { return _playing && clip != null && (loop || Time.time - _start < clip.length); }
        }

        // After Pause, Play goes on from where it was paused.
        public void Play()
        {
            if (!CanPlay()) return;
            _start = _paused ? Time.time - _pausedAt : Time.time;
            _paused = false;
            _playing = true;
        }

        public void Pause()
        {
            if (_playing)
            {
                _pausedAt = Time.time - _start;
                _paused = true;
            }
            _playing = false;
        }

        public void Stop()
        {
            _playing = false;
            _paused = false;
        }

        bool CanPlay()
        {
            if (enabled && gameObject.activeInHierarchy) return true;
            Debug.LogWarning("Can not play a disabled audio source");
            return false;
        }
    }
}

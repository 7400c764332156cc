// Stand-in for Unity's AnimationState (engine stand-in): a clip playing in an Animation; its time runs with game time (Time.time) while enabled.
namespace UnityEngine
{
    public class AnimationState
    {
        float _time;
        float _stamp;
        bool _enabled;
        float _speed = 1f;

        internal AnimationState(AnimationClip clip, string name)
        {
            this.clip = clip;
            this.name = name;
        }

        public AnimationClip clip { get; private set; }
        public string name { get; set; }
        public WrapMode wrapMode { get; set; }
        public float length { get { return clip.length; } }

        public bool enabled
        {
            get
            {
                Settle();
                return _enabled;
            }
            set
            {
                Settle();
                _time = Current();
                _stamp = Time.time;
                _enabled = value;
            }
        }

        public float time
        {
            get
            {
                Settle();
                return Current();
            }
            set
            {
                _time = value;
                _stamp = Time.time;
            }
        }

        public float speed
        {
            get { return _speed; }
            set
            {
                _time = Current();
                _stamp = Time.time;
                _speed = value;
            }
        }

        float Current()
        {
            return _enabled ? _time + (Time.time - _stamp) * _speed : _time;
        }

        // Stops at the clip's end and rewinds (WrapMode.Default).
        void Settle()
        {
            if (!_enabled) return;
            float t = Current();
            if (_speed >= 0f ? t >= length : t <= 0f)
            {
                _enabled = false;
                _time = 0f;
            }
        }
    }
}

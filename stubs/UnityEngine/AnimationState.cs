// Stand-in for Unity's AnimationState (engine stand-in): a clip playing in an Animation; its time runs with game time (Time.time) while enabled, and the clip's events are sent as it passes them.
namespace UnityEngine
{
    public class AnimationState
    {
        float _time;
        float _stamp;
        bool _enabled;
        float _speed = 1f;
        float _sent;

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
            get { return _enabled; }
            set
            {
                _time = Current();
                _stamp = Time.time;
                _enabled = value;
            }
        }

        public float time
        {
            get { return Current(); }
            set
            {
                _time = value;
                _stamp = Time.time;
                _sent = value;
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

        // Sends to the object's scripts the events from the last call's time up to now, then stops and rewinds at the
        // clip's end (WrapMode.Default); a step that stops or restarts the clip ends the sending.
        internal void SendEvents(GameObject target)
        {
            if (!_enabled) return;
            float t = Current();
            bool end = _speed >= 0f ? t >= length : t <= 0f;
            float from = _sent, to = Mathf.Min(t, length);
            _sent = to;
            foreach (AnimationEvent e in clip.m_Events.ToArray())
            {
                if (e.time < from || e.time > to || e.time == to && !end) continue;
                target.SendMessage(e.functionName, e.stringParameter);
                if (_sent != to || !_enabled) return;
            }
            if (end)
            {
                _enabled = false;
                _time = 0f;
            }
        }
    }
}

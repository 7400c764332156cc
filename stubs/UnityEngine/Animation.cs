// Stand-in for Unity's (legacy) Animation (engine stand-in): named clip states; Play runs one for its clip's length in game time, sending the clip's events. Sample moves nothing (no curves are kept).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animation : Behaviour
    {
        readonly List<AnimationState> _states = new List<AnimationState>();

        public AnimationClip clip { get; set; }
        public bool playAutomatically { get; set; } = true;

        public AnimationState this[string name]
        {
            get
            {
                foreach (var state in _states)
                {
                    if (state.name == name) return state;
                }
                return null;
            }
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            var old = this[newName];
            if (old != null) _states.Remove(old);
            _states.Add(new AnimationState(clip, newName));
        }

        public AnimationClip GetClip(string name)
        {
            var state = this[name];
            return state != null ? state.clip : null;
        }

        public bool isPlaying
        {
            get
            {
                foreach (var state in _states)
                {
                    if (state.enabled) return true;
                }
                return false;
            }
        }

        public bool IsPlaying(string name)
        {
            var state = this[name];
            return state != null && state.enabled;
        }

        // Plays the default clip.
        public bool Play()
        {
            if (clip == null) return false;
            foreach (var state in _states)
            {
                if (state.clip == clip) return Play(state.name);
            }
            AddClip(clip, clip.name);
            return Play(clip.name);
        }

        // Stops the others; a state already playing goes on without rewinding, as in Unity.
        public bool Play(string animation)
        {
            var state = this[animation];
            if (state == null) return false;
            foreach (var other in _states)
            {
                if (other != state) Stop(other);
            }
            if (!state.enabled)
            {
                state.time = 0f;
                state.enabled = true;
            }
            return true;
        }

        public void Stop()
        {
            foreach (var state in _states) Stop(state);
        }

        static void Stop(AnimationState state)
        {
            state.enabled = false;
            state.time = 0f;
        }

        public void Sample()
        {
        }

        // The engine, each frame after Update and the coroutines (as Unity evaluates animations).
        internal void SendEvents()
        {
            foreach (var state in _states.ToArray()) state.SendEvents(gameObject);
        }
    }
}

// Stand-in for Unity's AnimationClip (engine stand-in): a named clip of a length in seconds (set by the host, as the clip's keys would give it) and its AnimationEvents in time order.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        internal readonly List<AnimationEvent> m_Events = new List<AnimationEvent>();

        /// <summary>
        /// Settable here, unlike Unity, where length is read-only.
        /// </summary>
        public float length { get; set; }

        public void AddEvent(AnimationEvent evt)
        {
            int i = m_Events.FindLastIndex(e => e.time <= evt.time);
            m_Events.Insert(i + 1, evt);
        }
    }
}

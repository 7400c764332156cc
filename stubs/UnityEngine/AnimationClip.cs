// Stand-in for Unity's AnimationClip (engine stand-in): a named clip of a length in seconds (set by the host, as the clip's keys would give it).
namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length { get; set; }
    }
}

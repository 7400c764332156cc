// Stand-in for Unity's AnimationEvent (engine stand-in): a function sent, with its string parameter, to the object's scripts when a playing clip passes its time.
namespace UnityEngine
{
    public class AnimationEvent
    {
        public float time { get; set; }
        public string functionName { get; set; }
        public string stringParameter { get; set; } = "";
    }
}

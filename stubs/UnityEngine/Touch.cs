// Stand-in for Unity's Touch (engine stand-in): one finger on the screen, as Input reports it for the frame.
namespace UnityEngine
{
    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
        public float pressure { get; set; }
        public float altitudeAngle { get; set; }
    }
}

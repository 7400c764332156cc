// Stand-in for Unity's legacy ParticleEmitter (engine stand-in): plain data (particle sizes); no particles are made.
namespace UnityEngine
{
    public class ParticleEmitter : Component
    {
        public float minSize { get; set; } = 0.1f;
        public float maxSize { get; set; } = 0.1f;
    }
}

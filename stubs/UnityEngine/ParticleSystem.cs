// Stand-in for Unity's ParticleSystem (engine stand-in): plain data (start size, playing); no particles are made.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public float startSize { get; set; } = 1f;
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }
}

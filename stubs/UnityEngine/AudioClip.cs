// Stand-in for Unity's AudioClip (engine stand-in): a named sound of a length in seconds (lengthSamples / frequency); no samples are kept.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        AudioClip()
        {
        }

        public float length { get; private set; }

        /// <summary>
        /// Ignores channels and stream; Unity's clip keeps its channel count.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            var clip = new AudioClip();
            clip.name = name;
            clip.length = (float)lengthSamples / frequency;
            return clip;
        }
    }
}

using UnityEngine;

namespace Beldero.Utils
{
    public static class Anim
    {
        /// <summary>
        /// Проигрывает анимацию name со скоростью speed (отрицательная - назад, с конца) и звук sound.
        /// rewind - с начала (с конца) даже если анимация уже играет; sampleNow - применить первый кадр сразу.
        /// </summary>
        public static AnimBasic PlayWithSound(GameObject obj, string name, float speed = 1f, bool rewind = false,
            WrapMode wrapMode = WrapMode.Default, float volume = 1f, AudioClip sound = null, bool sampleNow = false)
        {
            AnimBasic basic = AnimBasic.Create(obj, name);
            if (basic.state == null)
            {
                return basic;
            }
            bool restart = rewind || !basic.isPlaying;
            basic.state.speed = speed;
            if (wrapMode != WrapMode.Default)
            {
                basic.state.wrapMode = wrapMode;
            }
            basic.animation.Play(name);
            if (restart)
            {
                basic.state.time = speed < 0 ? basic.state.length : 0f;
            }
            if (sampleNow)
            {
                basic.animation.Sample();
            }
            ScenarioUtils.PlaySound(sound, volume);
            return basic;
        }
    }
}

/*
 * Looks up a named state on an object's Animation component. Either field stays null when the
 * component or the state is missing, and isPlaying is then false.
 */
using UnityEngine;

namespace Beldero.Utils
{
    /// <summary>
    /// Анимация name компонента Animation объекта.
    /// </summary>
    public class AnimBasic
    {
        public Animation animation;
        public AnimationState state;

        public bool isPlaying
        {
            get { return animation != null && state != null && animation.IsPlaying(state.name); }
        }

        public static AnimBasic Create(GameObject obj, string name)
        {
            AnimBasic basic = new AnimBasic();
            basic.animation = obj.GetComponent<Animation>();
            if (basic.animation != null)
            {
                basic.state = basic.animation[name];
            }
            return basic;
        }
    }
}

using UnityEngine;

namespace MiniGame
{
    /// <summary>
    /// A play button of MiniGameBtn: a touch makes it the active button (the one active before turns passive).
    /// </summary>
    public class ButtonWidgetMG : ButtonWidget
    {
        protected override void DoTouch()
        {
            Touch();
        }

        /// <summary>
        /// HandHelper also calls this by name through Invoke, so renaming it breaks the hint.
        /// </summary>
        private void Touch()
        {
            MiniGameBtn miniGameBtn = GetComponentInParent<MiniGameBtn>();
            int index = miniGameBtn._instBtns.IndexOf(gameObject);

            // Turning the saved button passive first lets the next call pass the check that
            // refuses activation while any button is active.
            miniGameBtn.SetBtnState(index, false);
            miniGameBtn.SetBtnState(index, true);
        }
    }
}

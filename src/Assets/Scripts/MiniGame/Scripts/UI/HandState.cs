namespace MiniGame
{
    /// <summary>
    /// What the hint hand shows: moving beside the character, touching the character, touching a play button.
    /// </summary>
    public enum HandState
    {
        none,
        Move,
        OnPers,
        /// <summary>
        /// HandHelper sets the order of use. none means the cycle was stopped by a touch.
        /// </summary>
        OnButton
    }
}

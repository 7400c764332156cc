namespace MiniGame
{
	/// <summary>
	/// How a mini-game character moves: the controller it has and the data it reads.
	/// </summary>
	public enum ECategory
	{
		RUNNING,
		JUMPING,
		ROTATION,
		/// <summary>
		/// STAYING skips the moving hint, so HandHelper alternates between the character and a
		/// button.
		/// </summary>
		STAYING
	}
}

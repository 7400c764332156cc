namespace MiniGame
{
	/// <summary>
	/// Settings of a running character (RunningController).
	/// </summary>
	[System.Serializable]
	public class RunningData
	{
		/// <summary>
		/// Part of the way to the touch the character covers each frame.
		/// </summary>
		public float moveSpeed;
	}
}

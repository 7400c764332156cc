namespace MiniGame
{
	/// <summary>
	/// Settings of a jumping character (JumpingController).
	/// </summary>
	[System.Serializable]
	public class JumpingData
	{
		/// <summary>
		/// Part of the way to the touch the character covers each frame.
		/// </summary>
		public float moveSpeed;
	}
}

namespace MiniGame
{
	/// <summary>
	/// Settings of a rotating character (RotationController).
	/// </summary>
	[System.Serializable]
	public class RotationData
	{
		/// <summary>
		/// Part of the way to the touch the character covers each frame.
		/// </summary>
		public float moveSpeed;
	}
}

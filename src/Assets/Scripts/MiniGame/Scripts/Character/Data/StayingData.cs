namespace MiniGame
{
	/// <summary>
	/// Settings of a staying character (StayingController), which does not move.
	/// </summary>
	[System.Serializable]
	public class StayingData
	{
		public float moveSpeed;
	}
}

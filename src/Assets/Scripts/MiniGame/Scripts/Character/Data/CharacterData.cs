using UnityEngine;

namespace MiniGame
{
	/// <summary>
	/// A mini-game character's settings: its category, the object with its play buttons (MiniGameBtn)
	/// and the data of its controller.
	/// </summary>
	public class CharacterData : MonoBehaviour
	{
		public ECategory category;
		/// <summary>
		/// Must carry a MiniGameBtn. CharacterController and HandHelper both fetch it from here.
		/// </summary>
		public Transform buttonContainer;

		public RunningData runningData;
		public JumpingData jumpData;
		public RotationData rotationData;
		public StayingData stayingData;
	}
}

/*
 * Character controller that keeps the base Idle and Move and removes itself when disabled, so
 * re-enabling the object does not bring it back.
 */
using UnityEngine;

namespace MiniGame
{
	public class StayingController : CharacterController
	{	
		private StayingData _data;

		protected override void Idle()
		{
			base.Idle();
		}
		
		protected override void Move()
		{
			base.Move();
		}		
		
		protected override void Awake()
		{
			base.Awake();

			_data = characterData.stayingData;
		}

		void OnDisable()
		{
			Destroy(this);
		}
	}
}

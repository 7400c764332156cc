/*
 * Character controller whose Move runs the base step and ScalePers, then translates toward
 * mousePos along the offset passed through BlockJumpDirection, scaled by the jump data's moveSpeed
 * read in Awake.
 */
using UnityEngine;

namespace MiniGame
{
	public class JumpingController : CharacterController
	{
		private JumpingData _jumpingData;

		protected override void Idle()
		{
			base.Idle();
		}
		
		protected override void Move()
		{
			base.Move();
			ScalePers();
		
			Vector2 direction = (Vector2)(mousePos - transform.position);
			direction = BlockJumpDirection(direction);
			
			transform.Translate(direction * _jumpingData.moveSpeed);
		}	
		
		protected override void Awake()
		{
			base.Awake();
		
			_jumpingData = characterData.jumpData;
		}
	}
}

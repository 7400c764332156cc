/*
 * Character controller whose Move runs the base step and ScalePers, then translates toward
 * mousePos along the offset passed through BlockDirection, scaled by the running data's moveSpeed
 * read in Awake.
 */
using UnityEngine;

namespace MiniGame
{
	public class RunningController : CharacterController
	{
		private RunningData _runningData;

		protected override void Idle()
		{
			base.Idle();
		}
		
		protected override void Move()
		{
			base.Move();
			ScalePers();

			Vector2 direction = (Vector2)(mousePos - transform.position);
			direction = BlockDirection(direction);

			transform.Translate(direction * _runningData.moveSpeed);
		}
		
		protected override void Awake()
		{
			base.Awake();
			
			_runningData = characterData.runningData;
		}
	}
}

/*
 * Character controller that overrides ScalePers to turn the object about z toward mousePos, then
 * translates along the offset passed through BlockDirection, scaled by the rotation data's
 * moveSpeed.
 */
using UnityEngine;

namespace MiniGame
{
	public class RotationController : CharacterController
	{
		private RotationData _rotationData;
		
		protected override void Move()
		{
			Debug.Log("RotationController Move");
			
			base.Move();
			ScalePers();
			
			Vector2 direction = (Vector2)(mousePos - transform.position);
			direction = BlockDirection(direction);
			

			transform.Translate(direction * _rotationData.moveSpeed);
		}
		
		protected override void ScalePers()
		{
			// Vector2.Angle is unsigned (0 to 180), so the pointer's side sets the sign: with the
			// pointer level and to the left, angle is 90 and z becomes +90, turning the up axis to
			// face left; to the right it becomes -90.
			float angle =  Vector2.Angle(Vector2.up, (Vector2)(mousePos - transform.position));			
			transform.eulerAngles = new Vector3(0, 0, transform.position.x > mousePos.x ? angle : -angle);
		}

		protected override void Awake()
		{
			base.Awake();
			
			Debug.Log("RunningController Awake");
			
			_rotationData = characterData.rotationData;
		}
	}
}

using UnityEngine;

namespace MiniGame
{
	/// <summary>
	/// A mini-game character: at its start it creates its play buttons and shows the hint hand;
	/// while the touch is held it moves towards it (Move), else stays (Idle); it stays while a play button
	/// is pressed (the touch came down on one). A touch hides the hand, its end shows the hand again and lets the play button go.
	/// </summary>
	public class CharacterController : MonoBehaviour
	{
		protected CharacterData characterData;
		protected Vector3 mousePos;

		private CustomScreen.StageSize _stage;
		private HandHelper _handHelper;
		private MiniGameBtn _miniGameBtn;

		protected virtual void Awake()
		{
			characterData = GetComponent<CharacterData>();
			_handHelper = GetComponent<HandHelper>();
		}

		private void Start()
		{
			// The stage borders must be known before BlockDirection clamps against them.
			_stage.CalcStageSize();

			_miniGameBtn = characterData.buttonContainer.GetComponent<MiniGameBtn>();
			// The count is read before CreateBtn runs. CreateBtn takes each used texture out of
			// btnActTxtr, so the list is empty afterwards.
			_miniGameBtn.CreateBtn(name, _miniGameBtn.btnActTxtr.Count);

			_handHelper.InitHand();
		}

		private void Update()
		{
			if (Input.GetMouseButtonDown(0))
			{
				_handHelper.StopHand();
				Transform touched = CustomScreen.GetClickObj();
				// A touch that comes down on a play button or one of its children blocks Move
				// until the touch ends.
				_miniGameBtn.isTouch = touched != null && touched.GetComponentInParent<ButtonWidgetMG>() != null;
			}
			else if (Input.GetMouseButtonUp(0))
			{
				_handHelper.InitHand();
				_miniGameBtn.isTouch = false;
			}

			// Move runs on every frame the touch is held, not just on the frame it comes down.
			if (Input.GetMouseButton(0) && !_miniGameBtn.isTouch)
				Move();
			else
				Idle();
		}

		protected virtual void Idle()
		{
		}

		// The touch in the world.
		protected virtual void Move()
		{
			mousePos = CustomScreen.GetMousePos();
		}

		// Faces the touch: the character looks right (scale x > 0) when the touch is to its right.
		protected virtual void ScalePers()
		{
			Vector3 scale = transform.localScale;

			if (mousePos.x > transform.position.x)
				scale.x = Mathf.Abs(scale.x);
			else if (mousePos.x < transform.position.x)
				scale.x = -Mathf.Abs(scale.x);

			transform.localScale = scale;
		}

		// The way to go, cut so that the character stays inside the stage, in its own axes (as Translate takes it).
		protected Vector2 BlockDirection(Vector2 direction)
		{
			Bounds bounds = CustomScreen.GetBounds(transform);

			// Example: stage left border -500 and bounds min.x -480 keep direction.x at -20 or
			// more, so the left edge stops on the border.
			direction.x = Mathf.Clamp(direction.x, _stage.LeftBottomBorder.x - bounds.min.x, _stage.RightTopBorder.x - bounds.max.x);
			direction.y = Mathf.Clamp(direction.y, _stage.LeftBottomBorder.y - bounds.min.y, _stage.RightTopBorder.y - bounds.max.y);

			// Clamping is done in world axes; the inverse rotation turns the result into the
			// character's own axes.
			return Quaternion.Inverse(transform.rotation) * direction;
		}

		// A jumping character keeps to its ground: only the way along it.
		protected Vector2 BlockJumpDirection(Vector2 direction)
		{
			direction.y = 0f;
			return BlockDirection(direction);
		}
	}
}

/*
 * Reserves extra height at the bottom of the animated main camera's view on screens wider than
 * 1.8:1, and otherwise removes itself.
 */
using UnityEngine;

public class Camera_FixIPhoneX : MonoBehaviour
{
	public float reservedHeight = 0.05f;

	Camera _mainCamera;
	Animation _anim;
	bool _iPhoneX = false;
	Vector3 _camPos;
	float _camSize;
	bool lastFrameAnim;

	private void Awake()
	{
		_mainCamera = Camera.main;

		_iPhoneX = _mainCamera.aspect > 1.8f;
		_anim = _mainCamera.GetComponent<Animation>();

		if (!_iPhoneX || _anim == null) Destroy(this);

		lastFrameAnim = false;
	}

	private void LateUpdate()
	{
		if (_anim.isPlaying)
		{
			MathHeight();
			lastFrameAnim = true;
		}
		else if (lastFrameAnim)
		{
			MathHeight();
			lastFrameAnim = false;
		}
	}

	private void MathHeight()
	{
		_camPos = _mainCamera.transform.position;
		_camSize = _mainCamera.orthographicSize;
		// With size 5 and reservedHeight 0.05, the size becomes 5.25 and the camera drops by 0.25,
		// so the top edge stays put and all the extra height is at the bottom.
		_mainCamera.orthographicSize = _camSize * (1f + reservedHeight);
		_mainCamera.transform.position -= Vector3.up * reservedHeight * _camSize;
	}

}

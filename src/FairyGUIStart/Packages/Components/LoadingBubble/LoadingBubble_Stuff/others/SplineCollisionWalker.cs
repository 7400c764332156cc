/*
 * Moves the object along a BezierSpline one curve at a time, adding _speed divided by the current
 * curve's polyline length to a 0–1 progress each frame, so each step is per frame, not per second.
 * Speed and scale follow the squared 2D distance to collisionObj and ease toward minSpeed and
 * minScale as it gets close. Without collisionObj, Start returns before the walker runs.
 */
using UnityEngine;

public class SplineCollisionWalker : MonoBehaviour
{
	public BezierSpline spline;
	public GameObject collisionObj;
	public float collisionDistance = 100.0f;
	public float slowZonePercentage = 0.5f;
	public float minSpeed = 1.0f;
	public float maxSpeed = 10.0f;
	public float minScale = 0.5f;
	public float maxScale = 1.0f;
	public bool rotate;
	public float angleShift;
	public Transform targetObj;

	private float _progress;
	private bool _isRunning;
	private float _polylineLength;
	private int _curveIndex;
	private float _speed;
	private float _scale;
	private Transform _walkerTransform;
	private Transform _collisionTransform;
	private float _sqrCollisionDistance;
	private float _enterCollisionSpeed;
	private float _minSpeed;
	private float _minScale;

	private float GetSqrDistance()
	{
		Vector2 d = new Vector2(_walkerTransform.position.x - _collisionTransform.position.x,
			_walkerTransform.position.y - _collisionTransform.position.y);
		return d.sqrMagnitude;
	}
		
	private float CalculateAngle()
	{
		Vector2 from = new Vector2(targetObj.position.x - _walkerTransform.position.x, targetObj.position.y - _walkerTransform.position.y);
		// Vector2.Angle is unsigned, so targets below are mapped into 180–360, giving a
		// counterclockwise angle from +x; a target straight below gives 270.
		float result = Vector2.Angle(from, Vector2.right);
		
		if (from.y < 0.0f)
		{
			result = 360.0f - result;
		}

		result -= angleShift;

		return result;
	}

	private void SetSpeed()
	{
		float sqrDistance = GetSqrDistance();
		float k = sqrDistance / _sqrCollisionDistance;

		// k is squared distance over squared collisionDistance, so k 0.25 means half the distance.
		// Outside the band between slowZonePercentage / 2 and 1, the last speed and scale are
		// kept.
		if (k <= 1.0f && k > slowZonePercentage / 2.0f)
		{
			_speed = Mathf.Lerp(_minSpeed, maxSpeed, k);

			if (_speed <= minSpeed)
			{
				_speed = minSpeed;
			}

			_scale = Mathf.Lerp(_minScale, maxScale, k);

			if (_scale <= minScale)
			{
				_scale = minScale;
			}
		}
	}

	void Start()
	{
		_walkerTransform = transform;

		if (collisionObj == null)
		{
			return;
		}

		_collisionTransform = collisionObj.transform;
		_sqrCollisionDistance = collisionDistance * collisionDistance;
		// The Lerp start is chosen so that speed reaches minSpeed exactly at k =
		// slowZonePercentage / 2. Example: minSpeed 1, maxSpeed 10 and 0.5 give _minSpeed = 10 - 9
		// / 0.75 = -2, and Lerp(-2, 10, 0.25) = 1.
		_minSpeed = maxSpeed - (maxSpeed - minSpeed) / (1.0f - slowZonePercentage / 2.0f);
		_minScale = maxScale - (maxScale - minScale) / (1.0f - slowZonePercentage / 2.0f);

		float sqrDistance = GetSqrDistance();
		float k = sqrDistance / _sqrCollisionDistance;

		if (k <= 1.0f)
		{
			if (k > slowZonePercentage / 2.0f)
			{
				_speed = Mathf.Lerp(_minSpeed, maxSpeed, k);
				_scale = Mathf.Lerp(minScale, maxScale, k);
			}
			else
			{
				_speed = minSpeed;
				_scale = minScale;
			}
		}
		else
		{
			_speed = maxSpeed;
			_scale = maxScale;
		}
		
		_polylineLength = spline.GetPolylineLength(_curveIndex);
		_progress = 0;
		transform.position = spline.GetPoint(_curveIndex, _progress);
		_isRunning = true;
	}

	void Update()
	{
		if (!_isRunning)
		{
			return;
		}
		
		SetSpeed();
		
		_progress += _speed / _polylineLength;
		
		if (_progress > 1.0f)
		{
			_curveIndex++;
			
			// финиш
			if (_curveIndex >= spline.CurveCount)
			{
				// зацикливание
				if (spline.Loop)
				{
					Messenger.Broadcast("CircleComplete");

					_curveIndex = 0;
					// Distance run past a curve's end carries into the next curve: progress 1.2 on
					// a 50-unit curve leaves 10 units, which is 0.1 of a 100-unit curve.
					float overshoot = (_progress - 1.0f) * _polylineLength;
					_polylineLength = spline.GetPolylineLength(_curveIndex);
					_progress = overshoot / _polylineLength;
					
				}
				else
				{
					_progress = 1.0f;
					_curveIndex--;
					_isRunning = false;
				}
			}
			else
			{
				float overshoot = (_progress - 1.0f) * _polylineLength;
				_polylineLength = spline.GetPolylineLength(_curveIndex);
				_progress = overshoot / _polylineLength;
			}
		}
		
		transform.position = spline.GetPoint(_curveIndex, _progress);
		transform.localScale = new Vector3(_scale, _scale, transform.localScale.z);
		
		if (rotate)
		{
			transform.rotation = Quaternion.Euler(Vector3.forward * CalculateAngle());
		}
	}
}

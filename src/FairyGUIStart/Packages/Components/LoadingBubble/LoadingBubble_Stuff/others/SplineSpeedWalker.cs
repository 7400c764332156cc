/*
 * Moves the object along a BezierSpline from curve 0 to the end, blending speed and scale across
 * each curve from that curve's WalkerCurveData entry to the next one. Start builds the entries
 * from sharedSpeed and sharedScale and overlays specialSettings. RunEffect, which needs Start to
 * have run, places the object at the start, and Update advances it until the last curve ends.
 * Pause freezes progress, Stop ends the run, and Unpause restarts from the beginning when stopped.
 */
using UnityEngine;

[System.Serializable]
public class WalkerCurveData
{
	public int curveIndex;
	public float startSpeed = 10.0f;
	public float startScale = 1.0f;

	public WalkerCurveData()
	{
		curveIndex = 0;
		startSpeed = 10.0f;
		startScale = 1.0f;
	}

	public WalkerCurveData(int index, float speed, float scale)
	{
		curveIndex = index;
		startSpeed = speed;
		startScale = scale;
	}
}

public class SplineSpeedWalker : MonoBehaviour
{
	public BezierSpline spline;
	public float sharedSpeed;
	public bool relativeScale;
	public float sharedScale;
	public WalkerCurveData[] specialSettings;
	public bool autoStart;

	private WalkerCurveData[] _curves;
	[HideInInspector]
	public float _progress;
	private bool _isRunning;
	private bool _isPaused;
	private float _polylineLength;
	[HideInInspector]
	public int _curveIndex;
	private float _speed;
	private float _baseScale;
	private float _scale;
	private float _timer;
	private Transform _transform;

	public void RunEffect()
	{
		_curveIndex = 0;
		_polylineLength = spline.GetPolylineLength(_curveIndex);
		_speed = _curves[_curveIndex].startSpeed;
		_progress = 0.0f;
		Vector3 point = spline.GetPoint(_curveIndex, _progress);
		point.z = _transform.position.z;
		_transform.position = point;
		// _baseScale is fixed on the first run only, as 1 or as the current x scale when
		// relativeScale is set, so repeated runs do not multiply the scale.
		if (_baseScale == 0.0f) _baseScale = !relativeScale ? 1.0f : _transform.localScale.x;
		_transform.localScale = new Vector3(_curves[_curveIndex].startScale * _baseScale, _curves[_curveIndex].startScale * _baseScale, _transform.localScale.z);
		_isPaused = false;
		_isRunning = true;
		_timer = 0.0f;
	}

	/// <summary>
	/// Пауза
	/// </summary>
	public void Pause()
	{
		_isPaused = true;
	}

	/// <summary>
	/// Продолжение трека
	/// </summary>
	public void Unpause()
	{
		_isPaused = false;
		if(!_isRunning)
			RunEffect();
	}

	/// <summary>
	/// Остановка трека
	/// </summary>
	public void Stop()
	{
		_isRunning = false;
	}

	private void Reset()
	{
		spline = null;
		relativeScale = true;
		sharedSpeed = 1.0f;
		sharedScale = 1.0f;
		specialSettings = new WalkerCurveData[0]; // массив без элементов
		autoStart = false;
	}

	void Start()
	{
		if (spline == null)
		{
			enabled = false;
			return;
		}

		// There is one entry for each curve's start plus one for the end of the last curve, so
		// _curveIndex + 1 in Update is always a valid index.
		_curves = new WalkerCurveData[spline.CurveCount + 1];
		
		for (int i = 0; i < spline.CurveCount + 1; i++)
		{
			_curves[i] = new WalkerCurveData(i, sharedSpeed, sharedScale);
		}

		for (int i = 0; i < specialSettings.Length; i++)
		{
			// Out-of-range indexes are ignored, and for a duplicate index the later element wins.
			// Elements are stored by reference, so editing them at runtime changes the walk.
			if (specialSettings[i].curveIndex >= 0 && specialSettings[i].curveIndex < spline.CurveCount + 1)
			{
				_curves[specialSettings[i].curveIndex] = specialSettings[i];
			}
		}

		_transform = transform;

		if (autoStart)
		{
			RunEffect();
		}
	}

	void Update()
	{
		if (!_isRunning || _isPaused)
		{
			return;
		}
		
		_progress += _speed / _polylineLength;
		_timer += Time.deltaTime;
		
		if (_progress > 1.0f)
		{
			_curveIndex++;
			
			if (_curveIndex >= spline.CurveCount)
			{
				_progress = 1.0f;
				_curveIndex--;
				_isRunning = false;
			}
			else
			{
				float overshoot = (_progress - 1.0f) * _polylineLength;
				_polylineLength = spline.GetPolylineLength(_curveIndex);
				_progress = overshoot / _polylineLength;
			}
		}
		
		Vector3 p = spline.GetPoint(_curveIndex, _progress);
		p.z = _transform.position.z;
		_transform.position = p;

		float s = Mathf.Lerp(_curves[_curveIndex].startScale, _curves[_curveIndex + 1].startScale, _progress) * _baseScale;
		_transform.localScale = new Vector3(s, s, _transform.localScale.z);
		// The speed used next frame comes from the progress reached in this frame.
		_speed = Mathf.Lerp(_curves[_curveIndex].startSpeed, _curves[_curveIndex + 1].startSpeed, _progress);
	}
}

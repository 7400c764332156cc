// Stand-in for TouchKit (prime31's gesture library): a singleton MonoBehaviour that each frame reads UnityEngine.Input's touches (the mouse as finger 0 when there are none) and hands them to the added gesture recognisers.
using System.Collections.Generic;
using UnityEngine;

public class TouchKit : MonoBehaviour
{
	static TouchKit _instance;

	readonly List<TKAbstractGestureRecognizer> _gestureRecognizers = new List<TKAbstractGestureRecognizer>();
	readonly Dictionary<int, TKTouch> _touchCache = new Dictionary<int, TKTouch>();
	readonly List<TKTouch> _liveTouches = new List<TKTouch>();

	public static TouchKit instance
	{
		get
		{
			if (_instance == null)
			{
				var obj = new GameObject("TouchKit");
				_instance = obj.AddComponent<TouchKit>();
				DontDestroyOnLoad(obj);
			}
			return _instance;
		}
	}

	/// <summary>World units per screen pixel of the main (orthographic) camera.</summary>
	public Vector2 pixelsToUnityUnitsMultiplier
	{
		get
		{
			var camera = Camera.main;
			float orthoSize = camera.orthographicSize;
			return new Vector2(camera.aspect * orthoSize * 2f / Screen.width, orthoSize * 2f / Screen.height);
		}
	}

	public float ScreenPixelsPerCm
	{
		// A Screen.dpi of 0 gives 0 here, so the recognisers' cm distances divide by zero.
		// TouchKit's class falls back to a per-platform default dpi in that case.
		get { return Screen.dpi / 2.54f; }
	}

	public static void addGestureRecognizer(TKAbstractGestureRecognizer recognizer)
	{
		instance._gestureRecognizers.Add(recognizer);
	}

	public static void removeGestureRecognizer(TKAbstractGestureRecognizer recognizer)
	{
		if (_instance != null)
			_instance._gestureRecognizers.Remove(recognizer);
	}

	void Update()
	{
		_liveTouches.Clear();
		if (Input.touchCount > 0)
		{
			foreach (var touch in Input.touches)
				_liveTouches.Add(cachedTouch(touch.fingerId).populate(touch.phase, touch.position));
		}
		else if (Input.GetMouseButtonDown(0) || Input.GetMouseButton(0) || Input.GetMouseButtonUp(0))
		{
			var mouse = cachedTouch(0);
			Vector2 position = Input.mousePosition;
			var phase = Input.GetMouseButtonDown(0) ? TouchPhase.Began
				: Input.GetMouseButtonUp(0) ? TouchPhase.Ended
				: position != mouse.position ? TouchPhase.Moved : TouchPhase.Stationary;
			_liveTouches.Add(mouse.populate(phase, position));
		}

		foreach (var recognizer in _gestureRecognizers)
			recognizer.recognizeTouches(_liveTouches);
	}

	TKTouch cachedTouch(int fingerId)
	{
		TKTouch touch;
		if (!_touchCache.TryGetValue(fingerId, out touch))
			_touchCache[fingerId] = touch = new TKTouch();
		return touch;
	}
}

/*
 * Drives a promo's Animation component, which must contain an intro clip and a background clip.
 * ConfigureAsync, SampleToFirstFrameAsync and Reset mark the behaviour as not ready, then a
 * coroutine samples a pose and waits a frame before clearing the flag. Run plays the intro once
 * and then hands over to a loop that replays the background clip after random delays. Stop and
 * StartBackgroundLoop cancel every coroutine on this component, so only one sequence runs at a
 * time.
 */
using System;
using System.Collections;
using UnityEngine;

namespace RENNOVIA.Services.CrossPromotion
{
public class PromoAnimationBehaviour : MonoBehaviour
{
	/// <summary>
	/// False while a reset coroutine is still running.
	/// </summary>
	public bool isReady { get { return !_resetting; } }

	/// <summary>
	/// An Animation is accepted only if it has both clips. Otherwise the field stays null and the
	/// lookup is retried on every access.
	/// </summary>
	public Animation mainAnimation
	{
		get
		{
			if (_mainAnimation == null)
			{
				_mainAnimation = gameObject.GetComponentInChildren<Animation>();
				if (_mainAnimation == null || _mainAnimation[CrossConstants.animIntroClipName] == null
				 || _mainAnimation[CrossConstants.animBackgroundClipName] == null)
				{
					_mainAnimation = null;
				}
			}
			return _mainAnimation;
		}
	}
	
	public void ConfigureAsync(bool autoIntro, bool autoBackground, float minDelay, float maxDelay, bool startWithIntro)
	{
		_autoIntro = autoIntro;
		_autoBackground = autoBackground;
		_minDelay = minDelay;
		_maxDelay = maxDelay;
		_startWithIntroAnim = startWithIntro;
		// Set only when an animation exists, because otherwise the coroutine exits without
		// clearing it.
		_resetting = mainAnimation != null;
		StartCoroutine(AsyncInit());
	}

	public void SampleToFirstFrameAsync()
	{
		_resetting = mainAnimation != null;
		StartCoroutine(AsyncReset());
	}

	/// <summary>
	/// Stops running coroutines so a background loop cannot play over the reset. It then marks the
	/// intro as pending, so the next Run starts with the intro again.
	/// </summary>
	public void Reset(Action callback = null)
	{
		_resetting = mainAnimation != null;
		Stop();
		StartCoroutine(ResetAnim(callback));
		_playingIntro = true;
	}

	/// <summary>
	/// The first call after a reset plays the intro and then the loop. Later calls go straight to
	/// the background loop.
	/// </summary>
	public void Run()
	{
		if (mainAnimation == null)
			return;
		if (_playingIntro)
		{
			_playingIntro = false;
			StartCoroutine(PlayIntroAnimAndWait());
		}
		else
		{
			StartBackgroundLoop();
		}
	}

	public void Stop(bool stopPlayingAnimation = false)
	{
		StopAllCoroutines();
		if (stopPlayingAnimation)
		{
			mainAnimation.Stop();
		}
	}

	public void PlayIntroAnimation()
	{
		if (mainAnimation != null)
		{
			mainAnimation.Play(CrossConstants.animIntroClipName);
		}
	}

	public void PlayBackgroundAnimation()
	{
		if (mainAnimation != null)
		{
			mainAnimation.Play(CrossConstants.animBackgroundClipName);
		}
	}

	/// <summary>
	/// Enables the clip state at the given time and applies the pose with Sample. It then disables
	/// the state so the clip does not keep advancing. A missing clip makes the indexer return null,
	/// the exception is caught, and the method returns false.
	/// </summary>
	public bool SampleAnimation(Animation animComp, string clipName, float time)
	{
		try
		{
			animComp[clipName].time = time;
			animComp[clipName].enabled = true;
			animComp.Sample();
			animComp[clipName].enabled = false;
		}
		catch (Exception e)
		{
			if (Debug.isDebugBuild)
			{
				Debug.LogWarning("SampleAnimation() failed! " + e + " At " + Time.time);
			}
			return false;
		}
		return true;
	}

	#region Internal
	private bool _autoIntro = true;
	private bool _autoBackground = true;
	private float _minDelay;
	private float _maxDelay;
	private bool _playingIntro = true;
	private bool _startWithIntroAnim = false;

	private bool _initialized = false;
	private bool _resetting = false;
	private Animation _mainAnimation = null;

	/// <summary>
	/// Turns off automatic playback and samples the intro at its end, so the object first shows the
	/// intro's final pose.
	/// </summary>
	private IEnumerator AsyncInit()
	{
		if (mainAnimation == null)
				yield break;
		mainAnimation.Stop();
		mainAnimation.playAutomatically = false;
		mainAnimation.clip = null;
		
		mainAnimation.Play(CrossConstants.animIntroClipName);
		SampleAnimation(mainAnimation, CrossConstants.animIntroClipName, mainAnimation[CrossConstants.animIntroClipName].length);
		yield return new WaitForEndOfFrame();

		_resetting = false;
	}

	private IEnumerator AsyncReset()
	{
		if (mainAnimation == null)
			yield break;
		mainAnimation.Stop();
		// For example, autoIntro false, autoBackground false and startWithIntro true gives true.
		// With autoIntro false and autoBackground true, the pose is left as it is.
		bool startWithIntro = _autoIntro || (!_autoBackground && _startWithIntroAnim);
		if (startWithIntro)
		{
			mainAnimation.Play(CrossConstants.animIntroClipName);
			SampleAnimation(mainAnimation, CrossConstants.animIntroClipName, 0.0f);
			yield return new WaitForEndOfFrame();
		}

		_resetting = false;
	}

	/// <summary>
	/// Samples the background and then the intro at time 0, a frame apart, so the intro's first
	/// frame is the final pose. The callback runs before the ready flag is cleared, and it also
	/// runs when there is no animation.
	/// </summary>
	private IEnumerator ResetAnim(Action callback)
	{
		if (mainAnimation == null)
		{
			if (callback != null)
				callback();
			yield break;
		}
		mainAnimation.Stop();

		mainAnimation.Play(CrossConstants.animBackgroundClipName);
		SampleAnimation(mainAnimation, CrossConstants.animBackgroundClipName, 0);
		yield return new WaitForEndOfFrame();

		mainAnimation.Play(CrossConstants.animIntroClipName);
		SampleAnimation(mainAnimation, CrossConstants.animIntroClipName, 0);
		yield return new WaitForEndOfFrame();

		if (callback != null)
			callback();

		_resetting = false;
	}

	/// <summary>
	/// With autoIntro off, the intro jumps to its end pose instead of playing. In both cases the
	/// coroutine waits until nothing is playing before the loop starts.
	/// </summary>
	private IEnumerator PlayIntroAnimAndWait()
	{
		if (_autoIntro)
		{
			PlayIntroAnimation();
		}
		else
		{
			SampleAnimation(mainAnimation, CrossConstants.animIntroClipName, mainAnimation[CrossConstants.animIntroClipName].length);
			yield return new WaitForEndOfFrame();
		}
		while (mainAnimation.isPlaying)
		{
			yield return new WaitForEndOfFrame();
		}
		StartBackgroundLoop();
	}

	/// <summary>
	/// Also stops the intro coroutine that calls it. With _autoBackground false, nothing runs
	/// afterwards.
	/// </summary>
	private void StartBackgroundLoop()
	{
		StopAllCoroutines();
		if (_autoBackground)
		{
			StartCoroutine(PlayBackgroundClipContinuously());
		}
	}

	/// <summary>
	/// Exits if a reset has re-armed the intro. The wait counts from the start of each play, so
	/// with a 2 s clip, minDelay 1 and maxDelay 3, plays start every 3 to 5 s, leaving 1 to 3 s
	/// idle.
	/// </summary>
	private IEnumerator PlayBackgroundClipContinuously()
	{
		if (_playingIntro)
			yield break;
		float clipLength = mainAnimation.GetClip(CrossConstants.animBackgroundClipName).length;
		float delayFloor = clipLength + _minDelay;
		float delayCeil = clipLength + _maxDelay;
		while (true)
		{
			yield return new WaitForSeconds(UnityEngine.Random.Range(delayFloor, delayCeil));
			PlayBackgroundAnimation();
		}
	}
	#endregion
}
}

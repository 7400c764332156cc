/*
 * Static iterator factories meant for StartCoroutine: each waits for a number of frames, a span of
 * scaled time, the end of the frame, fixed steps or an asset unload, then calls the given action.
 * Overloads that take a WaitController poll it on every step: pause halts the countdown and any
 * per-step action, and cancel ends the coroutine without the final action.
 */
using System.Collections;
using UnityEngine;

public static class CoroutineHandler {
	// Телодвижения после ожидания некоторого кол-ва кадров.

	public static IEnumerator WaitForANumberOfFrames(int numberOfFrames, System.Action thingToDo, WaitController controller)
	{
		// A count of 0 or less runs thingToDo at once, in the frame the coroutine starts. cancel
		// is checked only inside the loop, so setting it after the last decrement no longer stops
		// thingToDo; controller must not be null.
		while (numberOfFrames > 0)
		{
			if (!controller.pause)
			{
				numberOfFrames--;
			}

			if (controller.cancel)
			{
				yield break;
			}

			yield return null;
		}
		
		thingToDo();
	}

	public static IEnumerator WaitForANumberOfFrames(int numberOfFrames, System.Action thingToDo)
	{
		while (numberOfFrames > 0)
		{
			numberOfFrames--;
			yield return null;
		}

		thingToDo();
	}

	public static IEnumerator WaitForAPeriodOfTime(float timeToWait, System.Action thingToDo, WaitController controller)
	{
		while (timeToWait > 0f)
		{
			if (!controller.pause)
			{
				// This uses scaled Time.deltaTime, so Time.timeScale 0 freezes the wait; the first
				// decrement already happens in the starting frame.
				timeToWait -= Time.deltaTime;
			}

			if (controller.cancel)
			{
				yield break;
			}
				
			yield return null;
		}
		
		thingToDo();
	}
	
	public static IEnumerator WaitForAPeriodOfTime(float timeToWait, System.Action thingToDo)
	{
		while (timeToWait > 0f)
		{
			timeToWait -= Time.deltaTime;
			yield return null;
		}
		
		thingToDo();
	}

	public static IEnumerator WaitForTheEndOfFrame(System.Action thingToDo)
	{
		yield return new WaitForEndOfFrame();
		thingToDo();
	}
	
	/// <summary>
	/// thingToDoWhile runs once per physics step before each wait, about timeToWait /
	/// fixedDeltaTime times, for example about 5 times for 0.1 s at 0.02.
	/// </summary>
	public static IEnumerator DoSmthEveryFixedFrame(float timeToWait, System.Action thingToDoWhile,
		System.Action thingToDoAfter, WaitController controller)
	{
		while (timeToWait > 0.0f)
		{
			if (!controller.pause)
			{
				timeToWait -= Time.fixedDeltaTime;
				thingToDoWhile();
			}
			
			if (controller.cancel)
			{
				yield break;
			}
			
			yield return new WaitForFixedUpdate();
		}
		
		thingToDoAfter();
	}
	
	public static IEnumerator DoSmthEveryFrame(float timeToWait, System.Action thingToDoWhile)
	{
		while (timeToWait > 0.0f)
		{
			timeToWait -= Time.deltaTime;
			thingToDoWhile();
			yield return null;
		}
	}
	
	public static IEnumerator DoSmthEveryFrame(float timeToWait, System.Action thingToDoWhile, System.Action thingToDoAfter)
	{
		while (timeToWait > 0.0f)
		{
			timeToWait -= Time.deltaTime;
			thingToDoWhile();
			yield return null;
		}

		thingToDoAfter();
	}

	public static IEnumerator UnusedAssetsUnloader(System.Action thingToDoAfter)
	{
		AsyncOperation unloadAsyncOperation = Resources.UnloadUnusedAssets();
		
		while (!unloadAsyncOperation.isDone)
		{
			yield return null;
		}
		
		thingToDoAfter();
	}

	public static IEnumerator UnusedAssetsUnloader(int numberOfFrames, System.Action thingToDoAfter)
	{
		while (numberOfFrames > 0)
		{
			numberOfFrames--;
			yield return null;
		}

		AsyncOperation unloadAsyncOperation = Resources.UnloadUnusedAssets();
		
		while (!unloadAsyncOperation.isDone)
		{
			yield return null;
		}
		
		thingToDoAfter();
	}
	
	public class WaitController
	{
		public bool cancel = false;
		public bool pause = false;
	}
}

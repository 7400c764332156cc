// Stand-in for Unity's MonoBehaviour (engine stand-in): the script base; the engine calls its messages (Awake, OnEnable, Start, Update, ...) by name, and runs its coroutines and Invokes.
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		// Runs the routine at once up to its first yield; an inactive object cannot start one.
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			var coroutine = new Coroutine(this, routine);
			Engine.s_Coroutines.Add(coroutine);
			coroutine.Step();
			return coroutine;
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine coroutine in Engine.s_Coroutines)
				if (coroutine.m_Owner == this) coroutine.m_Done = true;
		}

		public void Invoke(string methodName, float time)
		{
			Engine.s_Invokes.Add((this, methodName, Time.s_Time + time));
		}
	}
}

// Stand-in for Unity's CustomYieldInstruction (engine stand-in): a coroutine yielding it waits, frame by frame, while keepWaiting is true.
using System.Collections;

namespace UnityEngine
{
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }

		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}
}

// Stand-in for Unity's AsyncOperation (engine stand-in): an operation a coroutine can wait on; isDone once finished.
namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}
}

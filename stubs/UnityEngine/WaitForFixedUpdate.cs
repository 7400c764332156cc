// Stand-in for Unity's WaitForFixedUpdate (engine stand-in): a coroutine yielding it resumes after the next FixedUpdate, once each fixed step.
namespace UnityEngine
{
	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}
}

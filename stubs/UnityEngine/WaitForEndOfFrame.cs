// Stand-in for Unity's WaitForEndOfFrame (engine stand-in): a coroutine yielding it resumes at the end of the frame, after OnGUI.
namespace UnityEngine
{
	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}
}

// Stand-in for Unity's YieldInstruction (engine stand-in): the base of what a coroutine can yield to wait on.
namespace UnityEngine
{
	public class YieldInstruction
	{
	}
}

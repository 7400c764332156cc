// Stand-in for Unity's WaitForSeconds (engine stand-in): a coroutine yielding it resumes once that much game time has passed.
namespace UnityEngine
{
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;

		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}
}

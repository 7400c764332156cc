// Stand-in for Unity's Coroutine (engine stand-in): a running IEnumerator of a MonoBehaviour with what it waits on (null, WaitForSeconds, WaitForEndOfFrame, WaitForFixedUpdate, a nested IEnumerator, a Coroutine, an AsyncOperation).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour m_Owner;
		internal bool m_Done;
		readonly Stack<IEnumerator> m_Routines = new Stack<IEnumerator>();
		object m_Wait;
		int m_WaitFrame;
		double m_WaitUntil;
		bool m_YieldedAtEndOfFrame;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			m_Owner = owner;
			m_Routines.Push(routine);
		}

		internal bool IsReady(bool endOfFrame)
		{
			if (m_Done) return false;
			if (m_Wait is WaitForEndOfFrame) return endOfFrame && (Time.frameCount > m_WaitFrame || !m_YieldedAtEndOfFrame);
			if (m_Wait is WaitForFixedUpdate) return Engine.s_InFixedUpdate && Engine.s_FixedTime > m_WaitUntil;
			if (endOfFrame || Engine.s_InFixedUpdate || Time.frameCount <= m_WaitFrame) return false;
			if (m_Wait is WaitForSeconds) return Time.s_Time >= m_WaitUntil;
			if (m_Wait is Coroutine) return ((Coroutine)m_Wait).m_Done;
			if (m_Wait is AsyncOperation) return ((AsyncOperation)m_Wait).isDone;
			return true;
		}

		// Runs until the next yield; a yielded IEnumerator (a CustomYieldInstruction too) runs nested, at once.
		internal void Step()
		{
			while (!m_Done)
			{
				IEnumerator routine = m_Routines.Peek();
				bool more;
				try
				{
					more = routine.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					m_Done = true;
					return;
				}
				if (m_Done) return;
				if (!more)
				{
					m_Routines.Pop();
					if (m_Routines.Count > 0) continue;
					m_Done = true;
					foreach (Coroutine waiting in Engine.s_Coroutines.ToArray())
						if (waiting.m_Wait == this && !waiting.m_Done) waiting.Step();
					return;
				}
				object yielded = routine.Current;
				if (yielded is IEnumerator nested)
				{
					m_Routines.Push(nested);
					continue;
				}
				m_Wait = yielded;
				m_WaitFrame = Time.frameCount;
				m_YieldedAtEndOfFrame = Engine.s_InEndOfFrame;
				if (yielded is WaitForFixedUpdate) m_WaitUntil = Engine.s_FixedTime;
				if (yielded is WaitForSeconds) m_WaitUntil = Time.s_Time + ((WaitForSeconds)yielded).m_Seconds;
				return;
			}
		}
	}
}

// Stand-in for Unity's Behaviour (engine stand-in): a component that can be enabled; enabling and disabling it on an active object calls OnEnable / OnDisable.
namespace UnityEngine
{
	public class Behaviour : Component
	{
		internal bool m_Enabled = true;
		internal bool m_OnEnableCalled;
		internal bool m_Started;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				Engine.UpdateState(this);
			}
		}

		// Enabled on an active object (OnEnable has run).
		public bool isActiveAndEnabled { get { return m_OnEnableCalled; } }
	}
}

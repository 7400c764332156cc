// Stand-in for FullInspector's BaseScriptableObject<TSerializer>: a ScriptableObject whose serialized state (a settings asset) is restored through TSerializer.
using UnityEngine;

namespace FullInspector
{
	public abstract class BaseScriptableObject<TSerializer> : ScriptableObject, ISerializedObject
		where TSerializer : BaseSerializer, new()
	{
		public void RestoreState(string serializedState)
		{
			new TSerializer().RestoreState(this, serializedState);
		}
	}
}

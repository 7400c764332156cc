// Stand-in for FullInspector's BaseSerializer: the serializer a BaseScriptableObject<TSerializer> restores its state with.
namespace FullInspector
{
	public abstract class BaseSerializer
	{
		/// <summary>Sets the serialized members of target from the JSON object serializedState.</summary>
		public abstract void RestoreState(object target, string serializedState);
	}
}

// Stand-in for FullInspector's ISerializedObject: an object whose serialized state (here one JSON object of member name -> value) can be restored into it.
namespace FullInspector
{
	public interface ISerializedObject
	{
		void RestoreState(string serializedState);
	}
}

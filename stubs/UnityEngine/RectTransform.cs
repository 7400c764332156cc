// Stand-in for Unity's RectTransform (engine stand-in): the Transform of a UI object (new GameObject(name, typeof(RectTransform))) with its size.
namespace UnityEngine
{
	public sealed class RectTransform : Transform
	{
		public Vector2 sizeDelta { get; set; }
	}
}

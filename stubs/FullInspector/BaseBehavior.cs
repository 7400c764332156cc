// Stand-in for FullInspector's BaseBehavior: a MonoBehaviour whose Awake subclasses override (the inspector-serialized state Unity would restore there is set by the host instead).
using UnityEngine;

namespace FullInspector
{
	public abstract class BaseBehavior : MonoBehaviour
	{
		protected virtual void Awake() { }
	}
}

// Stand-in for Unity's ScriptableObject (engine stand-in): a data object; CreateInstance calls its Awake and OnEnable.
using System;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			var instance = (T)Activator.CreateInstance(typeof(T), true);
			Engine.Send(instance, "Awake");
			Engine.Send(instance, "OnEnable");
			return instance;
		}
	}
}

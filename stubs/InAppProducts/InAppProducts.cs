// Stand-in for the billing plugin's InAppProducts: no purchase can be made here, so every product answers locked; only a test's own UnlockForTest(productId) unlocks one. A scene object kept across scene loads, so Engine.Reset locks all again.
using System.Collections.Generic;
using UnityEngine;

public class InAppProducts : MonoBehaviour
{
	static InAppProducts _instance;

	readonly HashSet<string> _unlocked = new HashSet<string>();

	public static InAppProducts instance
	{
		get
		{
			if (_instance == null)
			{
				var obj = new GameObject("InAppProducts");
				_instance = obj.AddComponent<InAppProducts>();
				DontDestroyOnLoad(obj);
			}
			return _instance;
		}
	}

	public bool GetUnlock(string productId)
	{
		return _unlocked.Contains(productId);
	}

	public void UnlockForTest(string productId)
	{
		_unlocked.Add(productId);
	}
}

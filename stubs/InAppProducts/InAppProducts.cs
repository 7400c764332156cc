// Stand-in for the billing plugin's InAppProducts: no purchase can be made here, so every product answers locked; only a test's own UnlockForTest(productId) unlocks one. A scene object kept across scene loads, so Engine.Reset locks all again. The plugin's in-app view ("mg_iapCreateUIView") answers unpaid.
using System;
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

	// The in-app view's purchase: nothing can be paid here.
	static void OnCreateUIView(string productId, GameObject uiContainer)
	{
		Messenger.Broadcast<IAPAction, string, bool, string>("mg_iapActionComplete", IAPAction.Purchase, productId, false, "no store: not paid");
	}

	// The plugin listens for the in-app view all the time; the engine calls this each frame, as Messenger's table may have been cleared.
	internal static void Listen()
	{
		Delegate listeners;
		Callback<string, GameObject> listener = OnCreateUIView;
		if (Messenger.eventTable.TryGetValue("mg_iapCreateUIView", out listeners) && Array.IndexOf(listeners.GetInvocationList(), listener) >= 0)
			return;
		Messenger.AddListener("mg_iapCreateUIView", listener);
	}
}

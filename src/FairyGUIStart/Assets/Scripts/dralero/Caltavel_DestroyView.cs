using UnityEngine;

/// <summary>
/// Отправляет особое сообщение при нажатии на кнопку
/// </summary>
public class Caltavel_DestroyView : MonoBehaviour {
	public GameObject View;
	public string EventName;

	private void OnMouseDownMT () {
		if(Messenger.eventTable.ContainsKey(EventName))
		Messenger.Broadcast(EventName);
	}
}

using UnityEngine;

public class delete_Keys : MonoBehaviour {
	/// <summary>
	/// Runs on every Awake, so CountPers is never stored once this object has woken.
	/// </summary>
	void Awake () {
		//DELTA
		//Чтобы КДЕЛТА проходила правильно, убиваем этот ключ
		if( PlayerPrefs.HasKey("CountPers"))
		{
			PlayerPrefs.DeleteKey( "CountPers" );
		}
		
	}
}

/*
 * Loads scene levelToLoad through the first SceneFader found, either on a tap or when the
 * Stage_End scenario event is broadcast. Taps are ignored for the first second after Start, and
 * __lockProcess lets only one load request through; OnDestroy removes the listener.
 */
using UnityEngine;
using Beldero.Utils;

public class LogoTap : MonoBehaviour {
	
	
	public int levelToLoad = 1;
	
	private bool __lockProcess = false;
	
	private bool __lockTap = true;
	
	
	void DoTap () {
		if (__lockTap) return;
		if (__lockProcess) return;
		__lockProcess = true;
		
		SceneFader fader = SceneObjects.FirstComponent<SceneFader>(true, true);
		if (fader != null) {
			fader.LoadScene(levelToLoad);
		}
	}
	
	
	/// <summary>
	/// The end event passes through the same locks, so one that arrives in the first second loads
	/// nothing.
	/// </summary>
	void OnEndScenario (){
		DoTap();
	}
	
	void Awake () {
		BoxCollider col = GetComponent<BoxCollider>();

		
		if (col){
			col.enabled = true;
		}
	}

	void Start ()
	{
		Application.targetFrameRate = 60;
		
		AppState appState = AppState.instance;
		var input = MonoBehaviourSingleton<InputMT>.Instance;
		
		Messenger.AddListener(ScenarioStages.Stage_End.EventName, OnEndScenario);
		
		
		StartCoroutine(MgCoroutineHelper.WaitThenCallback(1f, delegate () {__lockTap = false;}));
		
	}
	
	private void OnMouseDownMT () {
		DoTap();
	}
	
	private void OnDestroy (){
		if(Messenger.eventTable.ContainsKey(ScenarioStages.Stage_End.EventName))
			Messenger.RemoveListener(ScenarioStages.Stage_End.EventName, OnEndScenario);
	}
	
	
	
	
	
	
}

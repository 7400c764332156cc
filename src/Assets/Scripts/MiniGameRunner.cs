/*
 * Runs the transition from the gallery into a chosen mini game as nested timed callbacks. Each
 * delay counts from the previous callback, not from the call to Run. After the fade-out, it
 * removes gallery UI, the banner and the main camera's "Audio:" sources, and picks the end-draw
 * animation from the aspect ratio and whether an intro voice plays. It then fades in, plays that
 * animation on the draw GUI and finally activates the game object, its scenario and the
 * choose-mode UI.
 */
using System.Collections.Generic;
using Mage.Effects;
using UnityEngine;
using UnityEngine.Analytics;

public class MiniGameRunner : MonoBehaviour
{
	private void SetValue (string NameVar, string VarValue)
	{
	    ScenarioPlayer.global_vars [NameVar] = VarValue;
	}
	
	public void Run(GameObject activeObject, GameObject activeScenario, float fadingOutTime, float fadingInTime)
	{
		GameObject gui = GameObject.Find("GUI");
		GameObject animDrawGUI = gui.FindChild("AnimDrawGUI_New");
		GameObject choiseMode = gui.FindChild("ChooseScriptMini");
		
		// The extra 0.1 s lets teardown start only after a fade-out lasting fadingOutTime has
		// finished.
		StartCoroutine(MgCoroutineHelper.WaitThenCallback(fadingOutTime+0.1f, () => {
			
			ScenarioPlayer.SetBoolVar("[enddraw]", false, false);

			Destroy(gui.FindChild("CPAppBanner"));

			GameObject mainCamera = Camera.main.gameObject;
			AudioSource[] audios = mainCamera.GetComponentsInChildren<AudioSource>();
			foreach (AudioSource audio in audios) {
				if (!audio) { continue; }
				if (audio.name.StartsWith("Audio:")) {
					Destroy(audio.gameObject);
				}
			}

			Destroy(mainCamera.FindChild("gallery"));	
			Destroy(mainCamera.FindChild("mainUIView"));
			Destroy(mainCamera.FindChild("mainUIView_xmas"));
			Destroy(GameObject.Find("SoftSnow_override"));
			
			// This timer runs apart from the fade-in chain below, enabling the analysis settings 3
			// s after teardown begins.
			StartCoroutine(MgCoroutineHelper.WaitThenCallback(3, () => {
				gui.FindChild("ContourAnalyzisSettings").SetActive(true);
			}));
			
			float timeDelay = 0f;
			string animName = "EndDraw";
			
			if (MgCommonUtils.GetAspectRatio(Camera.main) == MageAppAspectRatio.Aspect19by9){
				animName = "EndDrawX";
			}
			else {
				animName = "EndDraw";
			}
			
			// The value is stored before the voice branch can switch animName to an "_1" variant,
			// so "finalanim" always holds EndDraw or EndDrawX.
			SetValue("finalanim",animName);
			
            // The intro voice plays only when persistent data has no SavedTextures folder and the
            // IsVoice preference, which defaults to 1, is on. ClearDrawing deletes that folder.
            if (!System.IO.Directory.Exists(Application.persistentDataPath + "/SavedTextures")&&PlayerPrefs.GetInt("IsVoice",1)==1) {

				AudioSource auSource = GameObject.Find("MainVoice").GetComponent<AudioSource>();
				AudioClip au = Resources.Load("Sounds/" + GlobalSingletonBehaviour<AppState>.instance.currentLang + "/MAIN_01") as AudioClip;
				auSource.clip = au;
				auSource.enabled = true;
				auSource.Play();

				
				// A loaded clip's length becomes the wait between starting the animation and
				// activating the game. For example, a 4.2 s clip delays activation by 4.2 s.
				// Without a clip, timeDelay stays 0.
				if (au) {
					timeDelay = au.length;
					animName = "EndDraw_1";
					if (MgCommonUtils.GetAspectRatio(Camera.main) == MageAppAspectRatio.Aspect19by9){
						animName = "EndDraw_1X";
					}
					else {
						animName = "EndDraw_1";
					}
				}
			}

			MgScreenFaderController.Run(MageAppFadingMode.In, fadingInTime);
			StartCoroutine(MgCoroutineHelper.WaitThenCallback(fadingInTime+0.05f, () => {
			
				MiniGalleryController.isRunningItem = false;
				animDrawGUI.SetActive(true);
				if (MgCommonUtils.GetAspectRatio(Camera.main) == MageAppAspectRatio.Aspect19by9){
					Beldero.Utils.Anim.PlayWithSound(animDrawGUI, "SetGUIForX");
					}
				
				StartCoroutine(MgCoroutineHelper.WaitThenCallback(0.2f, () => {
					
						if (animName == "EndDraw" || animName == "EndDrawX") Beldero.Utils.Anim.PlayWithSound(animDrawGUI, animName, -1);
						else Beldero.Utils.Anim.PlayWithSound(animDrawGUI, animName, 0.6f);

						StartCoroutine(MgCoroutineHelper.WaitThenCallback(timeDelay, () => {
					
						activeObject.SetActive(true);
						string nameAnalytics = "CountPers";
						// The analytics key is the object's name without its first four
						// characters. A name shorter than four characters makes Substring throw
						// before the activations below run.
						var event_params = new Dictionary<string, object> {{activeObject.name.Substring(4), 1}};
						Analytics.CustomEvent(nameAnalytics, event_params);
					
						activeScenario.SetActive(true);
						choiseMode.SetActive(true);
					}));
				}));
			}));
		}));
	}
}

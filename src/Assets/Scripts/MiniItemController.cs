/*
 * Controls one gallery item whose ScenarioPlayer children are a preview scenario and an "_ACT"
 * scenario. Awake shrinks the item, hides both scenarios and ensures a "sandBox" child exists.
 * "MiniOnActiveItem" places a copy of the _ACT scenario in that sandbox. "MiniOnStartGame" locks
 * the gallery through MiniGalleryController.isRunningItem, removes the controller from source,
 * fades out and hands the non-_ACT scenario of source to MiniGameRunner.
 */
using EasyMobile;
using ralvalio.ARSDK;
using Mage.Effects;
using UnityEngine;

public class MiniItemController : MonoBehaviour
{
	public Vector3 offsetPreview;
	public GameObject source;
	public int packIndex;

	private ScenarioPlayer _activeScenario;
	private GameObject _sandBox;

	public void OnActiveItem(GameObject sender)
	{
		// Both messages are broadcast to every item, so only the item passed as sender reacts.
		if (sender != gameObject)  return;
		
		if (_activeScenario == null) return;
		// The sandbox keeps at most one copy: once it has a child, repeated activation
		// instantiates nothing.
		if (_sandBox.transform.childCount < 1) {
			var instance = Instantiate( _activeScenario.gameObject);
			if (instance) {
				instance.transform.parent = _sandBox.transform;
				instance.SetActive(true);
			}
		}
	}
	
	public void OnStartGame(GameObject sender)
	{
		if (sender != gameObject)  return;

		// Blocks a second start while another item's game is launching. MiniGameRunner clears the
		// flag after the fade-in.
		if (MiniGalleryController.isRunningItem) return;

		GameObject gui = GameObject.Find("GUI");
		
		if (gui == null) return;
		if (_activeScenario == null) return;
		
		
		if (_sandBox.transform.childCount <= 0)
		{
			var preloadedScenario = Instantiate( _activeScenario.gameObject);
			if (preloadedScenario)
			{
				preloadedScenario.transform.parent = _sandBox.transform;
				preloadedScenario.SetActive(true);
			}
		}

		var horses = new System.Collections.Generic.List<ScenarioPlayer>(source.GetComponentsInChildren<ScenarioPlayer>(true));
		// The search runs over source, not this object. The first ScenarioPlayer whose name lacks
		// "_ACT" is the one played, and without one the start is abandoned before the gallery is
		// locked.
		var horse = horses.Find(x => !x.gameObject.name.Contains("_ACT"));
		if (horse == null) return;
		
		GameObject activeScenario = horse.gameObject;
		GameObject activeObject = source;
		MiniGalleryController.isRunningItem = true;
		// The component is disabled first so it stops at once, because destruction is deferred to
		// the end of the frame. Its OnDestroy then unregisters its message listeners.
		var mi = source.GetComponent<MiniItemController>();
		mi.enabled = false;
		DestroyObject(mi);
		
		float fadingTime = 3;
		// The same 3 s value is passed to Run as the fade-out length, so teardown waits for this
		// fade. The fade-in length is 0.25 s.
		MgScreenFaderController.Run(MageAppFadingMode.OutContinued, fadingTime);

		MonoSingleton<MainVoiceController>.Instance.IsEnable(false);

		var runner = GameObject.FindGameObjectWithTag("GameController").GetComponent<MiniGameRunner>();
		runner.Run(activeObject, activeScenario, fadingTime, 0.25f);
	}

	private void Awake()
	{
		var horses = new System.Collections.Generic.List<ScenarioPlayer>(gameObject.GetComponentsInChildren<ScenarioPlayer>(true));
		var horse = horses.Find(x => !x.gameObject.name.Contains("_ACT"));
		_activeScenario = horses.Find(x => x.gameObject.name.Contains("_ACT"));

		// X and Y are set outright while Z is multiplied. With the defaults, a Z of 1 becomes 0.1.
		transform.localScale = new Vector3(scaleToGallery, scaleToGallery, scaleZToGallery * transform.localScale.z);
		if (horse) horse.gameObject.SetActive(false);
		if (_activeScenario) _activeScenario.gameObject.SetActive(false);

		GameObject item = null;
		// The loop stops at the first child without a ScenarioPlayer, and that child gets the
		// preview offset. If every child has one, the last child is used. With no children, item
		// stays null.
		for (int i = 0; i < gameObject.transform.childCount; i++)
		{
			item = gameObject.transform.GetChild(i).gameObject;
			ScenarioPlayer sp = item.GetComponent<ScenarioPlayer>();
			if (sp == null)
				break;
			
		} 			
		
		item.transform.localPosition = Vector3.zero + offsetPreview;
		
		// An existing "sandBox" child is reused. Otherwise one is created under this item.
		_sandBox = gameObject.FindChild("sandBox");
		if (_sandBox == null)
		{
			_sandBox = new GameObject("sandBox");
			_sandBox.transform.parent = gameObject.transform;
		}
	}

	private void Start()
	{
		// Listeners are registered only after the current frame ends, so broadcasts sent earlier
		// in that frame don't reach this item.
		StartCoroutine(MgCoroutineHelper.WaitEndOfFrameThenCallback(()=>{
			Messenger.AddListener<GameObject>("MiniOnActiveItem", OnActiveItem);
			Messenger.AddListener<GameObject> ("MiniOnStartGame", OnStartGame);
		}));
	}
	
	private void OnDestroy()
	{
		if( Messenger.eventTable.ContainsKey( "MiniOnActiveItem" ) )
			Messenger.RemoveListener<GameObject> ("MiniOnActiveItem", OnActiveItem);
		if( Messenger.eventTable.ContainsKey( "MiniOnStartGame" ) )
			Messenger.RemoveListener<GameObject> ("MiniOnStartGame", OnStartGame);
	}
	 		
	public float scaleToGallery = 0.33f;
	public float scaleZToGallery = 0.1f;
}

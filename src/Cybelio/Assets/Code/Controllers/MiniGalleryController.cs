/*
 * Runs a horizontally scrolling, endlessly wrapping carousel with one box per child of the
 * MainSceneObject scene object, plus optional cross-promotion boxes. The component scrolls by
 * moving its own transform, while the boxes sit at integer local x steps of _itemWFull and are
 * indexed by that x in _items. Tap, swipe and pan recognizers drive every scroll through
 * UpdateScrollBox, which wraps boxes near either end, then UpdateItemInGallery, which makes the
 * box nearest world x 0 the active one and enlarges it. Taps on the active box open a view, start
 * its game or ask for a purchase, and Messenger events unlock packs, jump to a pack and announce
 * the active box and pack. Start builds everything in a fixed order after Awake has registered the
 * listeners, and OnDisable saves the last pack and box to PlayerPrefs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using FullInspector;
using System;
using System.Linq;
using UnityEngine.SceneManagement;
using FI = FullInspector;
using RENNOVIA.Services.CrossPromotion;

public partial class MiniGalleryController : BaseBehavior {
	#region Inspector
	[InspectorCategory("Gallery")]
	[InspectorOrder(1)]
	public Camera workCamera = null;
	/// <summary>
	/// Start overwrites this with the number of children of MainSceneObject, so 36 only holds
	/// before then.
	/// </summary>
	[System.NonSerialized]
	[InspectorCategory("Gallery")]
	public int countDraft = 36;
	/// <summary>
	/// Colliders whose screen area blocks panning. When left empty, Start fills this with the
	/// objects tagged TKIgnoreBound.
	/// </summary>
	[InspectorCategory("Gallery")]
	public GameObject[] tkIgnoreBounds = null;
	/// <summary>
	/// Extra scale for a box at world x 0. With 0.2 the centred box is drawn at 1.2 times its size,
	/// and the bonus falls off along a sine curve to nothing at one box width away.
	/// </summary>
	[InspectorCategory("Gallery")]
	public float activeItemGrowth = 0.2f;
	/// <summary>
	/// Overlay prefab for boxes of packs that are not yet unlocked. Later code finds the overlay by
	/// the name "lockItem".
	/// </summary>
	[InspectorCategory("Gallery")]
	public GameObject lockItem;
	/// <summary>
	/// Indexed by pack index 0 to 5. OnUnLockProducts swaps these entries for scene clones, so any
	/// lock overlay added to a clone is copied into every gallery box that Start builds from it.
	/// </summary>
	[InspectorCategory("Gallery")]
	public GameObject[] sourceBoxes = null;

	/// <summary>
	/// Start and the unlock code look up entries named "Free" and "Paid" with First, which throws
	/// if no entry has that name.
	/// </summary>
	[InspectorCategory("Gallery")]
	public GameObject[] uiType;

	[InspectorCategory("Cross App")]
	[InspectorOrder(20)]
	public GameObject newAdsPromo;

	private GameObject _currentUI = null;

	/// <summary>
	/// Maps a screen aspect to the gap between boxes. Start falls back to AspectOthers when the
	/// current aspect has no entry.
	/// </summary>
	private Dictionary<MageAppAspectRatio, float> _itemDistanceByAspect;

	[InspectorCategory("Gallery")]
	public Dictionary<MageAppAspectRatio, float> ItemDistanceByAspect {
		get {
			if (_itemDistanceByAspect == null) {
				_itemDistanceByAspect = new Dictionary<MageAppAspectRatio, float> ();
			}
			if(!_itemDistanceByAspect.ContainsKey(MageAppAspectRatio.AspectOthers)) {
				_itemDistanceByAspect.Add(MageAppAspectRatio.AspectOthers, _itemDistance);
			}
			return _itemDistanceByAspect;
		}
		set {
			_itemDistanceByAspect = value;
		}
	}
	#endregion

	#region Get / Set
	/// <summary>
	/// Static view of the instance recorded in Start. Reads false when no instance exists yet or
	/// the instance has been destroyed.
	/// </summary>
	public static bool isMovingPack {
		get {
			if (__hInstance == null) {
				return false;
			} else {
				return __hInstance._isMovingPack;
			}
		}
	}

	/// <summary>
	/// Writes are dropped when there is no instance. Setting this to true ends the idle loop in
	/// AsyncRunActiveScenario for good.
	/// </summary>
	public static bool isRunningItem{
		get{
			if (__hInstance == null) {
				return false;
			} else {
				return __hInstance._isRunningItem;
			}
		}
		set{
			if (__hInstance != null) {
				__hInstance._isRunningItem = value;
			}
		}
	}

	[InspectorCategory("Gallery")]
	public GameObject activeItem{
		get{ return _activeItem; }
		private set{
			if(value != _activeItem){
				_activeItem = value;

				if(_activeItem != null){

					if (!int.TryParse (_activeItem.tag, out _packIndex)) {
						_packIndex = 0;
					}

					if (!_tapLock && Messenger.eventTable.ContainsKey ("MiniOnSelectPack")) {
						Messenger.Broadcast<int> ("MiniOnSelectPack", _packIndex);
					}
				}
			}
		}
	}

	/// <summary>
	/// Casts a ray from the screen point through workCamera and tests it against each ignore
	/// collider. A hit on any of them makes the pan handler skip that update.
	/// </summary>
	bool TouchInLockArea(Vector2 touchLocation){
		__touchLocation.x = touchLocation.x;
		__touchLocation.y = touchLocation.y;

		Ray _tRay = workCamera.ScreenPointToRay (__touchLocation);

		for(int i = 0; i < tkIgnoreBounds.Length; i++){
			if (tkIgnoreBounds [i] != null && tkIgnoreBounds[i].GetComponent<Collider>().Raycast (_tRay, out __hit, _colliderDistance)) {
				return true;
			}
		}

		return false;
	}
	#endregion

	#region Field
	//Constant
	private const int itemInPack = 6;
	/// <summary>
	/// Pack tags run from 0 to packCount - 1. OnPackTap rejects pack indices outside this range,
	/// and the next-pack test wraps around with modulo packCount.
	/// </summary>
	private const int packCount = 6;
	/// <summary>
	/// Half of pi. It maps the distance from the centre onto a quarter sine wave when scaling
	/// boxes.
	/// </summary>
	private const float PI05 = 1.5707964f; //Mathf.PI / 2;

	/// <summary>
	/// Set in Start and cleared in OnDestroy. It backs the static accessors above.
	/// </summary>
	private static MiniGalleryController __hInstance = null;

	[System.NonSerialized]
	private SortedDictionary<int, GameObject> _items = null;
	private GameObject _activeItem = null;
	private AppState _appState = null;

	//Recognizers
	private TKTapRecognizer _tapRecognizer = null;
	private TKSwipeRecognizer _swipeRecognizer = null;
	private TKPanRecognizer _panRecognizer = null;

	[System.NonSerialized]
	private float timeSwipeReaction = 0.25f;

	//Item Size
	private float _itemW = 0f;
	/// <summary>
	/// Gap between boxes. Start overwrites it from ItemDistanceByAspect.
	/// </summary>
	private float _itemDistance = 240f;
	/// <summary>
	/// Step between box centres, equal to the rounded box width plus the gap. For example, 380 +
	/// 240 gives 620.
	/// </summary>
	private float _itemWFull = 380f;
	private float _galerryH = 464f;

	//Touch Move
	private Vector2 _multiplyUnits = Vector2.zero;
	/// <summary>
	/// Area three steps wide around the first source box. AddRecognizers turns it into the screen
	/// frame that the gestures must start in.
	/// </summary>
	private Bounds _galleryBounds;

	//Centering
	private int _minKey = 0;
	private int _maxKey = 0;
	/// <summary>
	/// How far a box jumps when the strip wraps: the box count times the step. Cross items grow and
	/// shrink it by one step.
	/// </summary>
	private int __galleryShift = 0;
	/// <summary>
	/// Distance from the first box to the last, (count - 1) times the step. UpdateScrollBox
	/// compares against it to decide when to wrap.
	/// </summary>
	private float __galleryLength = 0f;
	/// <summary>
	/// True until Start's first OnPackTap call, which jumps to the saved pack without animation.
	/// </summary>
	private bool __firstClickToPack = true;
	private int _startPack = 0;
	private int _endPack = 5;

	//PackIndex
	private int _packIndex = 0;
	private int _itemIndex = 0;

	//Cross items
	private List<int> _crossPack = new List<int>();

	//Changed
	private bool _islangChanged = false;

	//Locks
	private bool _tapLock = false; //User lock
	private bool _isMovingPack = false;
	private bool _isRunningItem = false;
	private bool _iapEnable = false;

	//Scenario
	private float _lastTimeOfStartActScenario = 0f;
	/// <summary>
	/// Set while AsyncMoveBetweenPoints runs. A new pan clears it, which makes that coroutine stop
	/// part way.
	/// </summary>
	private bool _smoothIsMoving = false;

	private GameObject uiContainer = null;

	private RaycastHit __hit;
	private Vector3 _v_cached;
	/// <summary>
	/// Raycast length. Start raises it by the camera's far clip plane.
	/// </summary>
	private float _colliderDistance = 1000f;
	/// <summary>
	/// Lowest and highest local x among the boxes. UpdateItemInGallery refreshes them only when
	/// __recalcRange is set.
	/// </summary>
	private float __minLocal = 0f;
	private float __maxLocal = 0f;

	private MageAppUILang _currLang;

	private readonly string _iapBtnUri = "UI/InAppUIViewControl";
	#endregion

	#region creator Func

	/// <summary>
	/// Product ids indexed by pack tag. The last entry is also checked on its own as the one that
	/// unlocks every pack.
	/// </summary>
	private string[] __products = {
		"com.bridetia.minilite.blue",
		"com.bridetia.minilite.red",
		"com.bridetia.minilite.orange",
		"com.bridetia.minilite.green",
		"com.bridetia.minilite.purple",
		"com.BrideTia.MiniLite.AllPack"
	};

	private Vector3 __touchLocation = Vector3.zero;

	/// <summary>
	/// Set whenever boxes are rearranged, so the next UpdateItemInGallery recomputes the local x
	/// range.
	/// </summary>
	private bool __recalcRange = true;

	/// <summary>
	/// True while taps are locked or the app state shows a UI view. Taps, swipes, pans and idle
	/// playback all check it.
	/// </summary>
	private bool lockItemController{
		get{
			if(_tapLock || _appState.isShowUIView){
				return true;
			}

			return false;
		}
	}

	/*
	 * Mouse / Touch on Box
	 */

	void OnBoxTap (Vector3 mousePos){
		// Promo touches start out blocked. They are re-enabled below only when the tapped active
		// box holds a promo view.
		RENNOVIA.Services.CrossPromotion.OpenUIViewPromo.lockPromoTouches = true;

		if (lockItemController || _activeItem == null) {
			return;
		}

		// Only a hit on the active box triggers an action. A miss falls through to the neighbour
		// checks further down.
		if (_activeItem.GetComponent<Collider> ().Raycast (workCamera.ScreenPointToRay (mousePos), out __hit, _colliderDistance)) {


			OpenUIView _openUIView = _activeItem.GetComponentInChildren<OpenUIView> ();
			RENNOVIA.Services.CrossPromotion.OpenUIViewPromo _openUIViewPromo = _activeItem.GetComponentInChildren<RENNOVIA.Services.CrossPromotion.OpenUIViewPromo> ();

			if (_openUIViewPromo != null) {
				RENNOVIA.Services.CrossPromotion.OpenUIViewPromo.lockPromoTouches = false;
			}
		
			if (_openUIView != null) {
				_openUIView.Invoke ("DoTouch", 0f);
			} 
			else if (Messenger.eventTable.ContainsKey ("MiniOnStartGame")) {
				MgAudioHelper.Click ();

				// A box from a locked pack has the lock overlay as child 0 and the playable item
				// as child 1.
				GameObject _goLockButton = _activeItem.transform.GetChild (0).gameObject;

				if (_goLockButton.name.Contains ("lockItem")) {
					// While the overlay is showing, the tap opens the purchase flow for the pack
					// in the tag, and no game starts.
					if (_goLockButton.activeSelf) {
						int packIdx = 0;

						if (int.TryParse (_activeItem.tag, out packIdx)) {
							GetPurchases (packIdx);
						}
						return;
					}

					_goLockButton = _activeItem.transform.GetChild (1).gameObject;
				}
				Messenger.Broadcast<GameObject> ("MiniOnStartGame", _goLockButton);
			}
		} else {
			// A miss on the active box is ignored while any move is running, so two moves never
			// stack.
			if (_isMovingPack || _smoothIsMoving)
				return;
	
			int i;
			// i holds the active box's key, and the right neighbour sits at i + step. Tapping that
			// neighbour moves the strip left by one step, for example from 0 to -620, which brings
			// the neighbour to the centre.
			if (_items.ContainsKey ((i = (int)_activeItem.transform.localPosition.x) + (int)_itemWFull)) {
				GameObject _sideBox = _items [i + (int)_itemWFull];

				if (_sideBox.GetComponent<Collider> ().Raycast (workCamera.ScreenPointToRay (mousePos), out __hit, _colliderDistance)) {
					_tapLock = true;
					_isMovingPack = true;

					Vector3 _newPos = base.transform.localPosition;
					_newPos.x -= _itemWFull;

					StartCoroutine(AsyncMovePack (base.transform.localPosition, _newPos, 0.5f));
					return;
				}
			}
			// The same check for the left neighbour, which moves the strip right by one step.
			if (_items.ContainsKey (i - (int)_itemWFull)) {
				GameObject _sideBox = _items [i - (int)_itemWFull];

				if (_sideBox.GetComponent<Collider> ().Raycast (workCamera.ScreenPointToRay (mousePos), out __hit, _colliderDistance)) {
					_tapLock = true;
					_isMovingPack = true;

					Vector3 _newPos = base.transform.localPosition;
					_newPos.x += _itemWFull;

					StartCoroutine(AsyncMovePack (base.transform.localPosition, _newPos, 0.5f));
				}
			}
		}
	}

	/// <summary>
	/// Jumps to box p_itemIndex of pack p_packIndex. It does nothing while taps are locked, a
	/// smooth move is running or no box is active.
	/// </summary>
	void OnPackTap(int p_packIndex, int p_itemIndex){
		if (p_packIndex < 0 || p_packIndex >= packCount)
			return;

		if ( lockItemController || _smoothIsMoving || _activeItem == null) {
			return;
		}

		// Calling this with the current position moves nothing but refreshes the active box before
		// the jump target is worked out.
		UpdateScrollBox (base.transform.localPosition);

		Vector3 _newPos = base.transform.localPosition;

		// The anchor is the first box among this object's children that FindGameObjectsWithTag
		// returns for the pack tag. The target puts the box p_itemIndex steps to the right of that
		// anchor at world x 0.
		GameObject[] _children = GameObject.FindGameObjectsWithTag (p_packIndex.ToString());

		if (_children != null && _children.Length > 0) {
			for (int i = 0; i < _children.Length; i++) {
				if (_children [i].transform.parent == this.transform) {
					_newPos.x = -_children [i].transform.localPosition.x - p_itemIndex * _itemWFull; //center in Pack
					break;
				}
			}
		}

		// On the first call, made from Start, the strip is placed directly, and taps stay locked
		// until the helper callback with argument 4 runs.
		if(__firstClickToPack){
			__firstClickToPack = false;
			UpdateScrollBox (_newPos);
			_tapLock = true;

			StartCoroutine (
				MgCoroutineHelper.WaitThenCallback (4, () => {
					_tapLock = false;
				})
			);

		} else {
			GameObject _lockButton = _activeItem.transform.GetChild(0).gameObject;

			if(_lockButton.name.Contains ("lockItem")){
				_lockButton = _activeItem.transform.GetChild(1).gameObject;
			}

			// The item index is the third character of the playable child's name. If that
			// character is not a digit, the index falls back to 0.
			if(!int.TryParse(_lockButton.name[2].ToString(), out _itemIndex)){
				_itemIndex = 0;
			}

			_tapLock = true;
			_isMovingPack = true;

			// When the current item is at index 2 or more and the target is the next pack (5 wraps
			// to 0), the strip slides straight there. The time shrinks as the index grows, for
			// example 0.8 - 5 * 0.1 = 0.3 seconds for index 5.
			if (_itemIndex >= 2 && (_packIndex + 1) % packCount == p_packIndex) {
				StartCoroutine(AsyncMovePack (base.transform.localPosition, _newPos, 0.8f - _itemIndex * 0.1f));
			} 
			else{
				// Otherwise the strip first jumps a whole pack (6 steps) past the target on the
				// target's side, then slides back in over 0.8 seconds.
				Vector3 fromPos = _newPos;
				fromPos.x = (p_packIndex > _packIndex) ? _newPos.x + itemInPack * _itemWFull : _newPos.x - itemInPack * _itemWFull;
				UpdateScrollBox (fromPos);
				StartCoroutine(AsyncMovePack (fromPos, _newPos, 0.8f));
			}
		}
	}

	/// <summary>
	/// Clones every source box into the scene and stores the clones in sourceBoxes. It must run
	/// after _currentUI is chosen and before Start builds the gallery, because the gallery boxes
	/// are copied from these clones.
	/// </summary>
	void OnUnLockProducts(){
		GameObject newBox;
		for (int i = 0; i < sourceBoxes.Length; i++) {
			newBox = (GameObject)Instantiate (sourceBoxes [i], Vector3.zero, Quaternion.identity);
			if (null != newBox) {
				newBox.name = sourceBoxes [i].name;
				newBox.transform.parent = base.transform.parent;
				sourceBoxes [i] = newBox;
			}
		}

		int __productIdx = 0;
		InAppProducts _iapProducts = InAppProducts.instance;
		MiniPackSelect[] _goPackSelect = _currentUI.GetComponentsInChildren<MiniPackSelect> ();

		// When every product, or the all-pack product, is unlocked, no locks are added and the
		// Free UI is swapped for the Paid one.
		if (System.Array.TrueForAll<string> (__products, AllProductsOpened) || _iapProducts.GetUnlock ("com.BrideTia.MiniLite.AllPack")) {
			if (_currentUI.name == "Free") {
				_currentUI.SetActive (false);
				_currentUI = uiType.First (n => n.name == "Paid");
				if (null != _currentUI) {
					_currentUI.SetActive (true);
				}
			}
		} else {
			// Each clone whose product is still locked gets a lock overlay placed with the
			// prefab's own local position and rotation.
			foreach (GameObject go in sourceBoxes) {
				if (int.TryParse (go.tag, out __productIdx)) {
					if (__productIdx < 0 || __productIdx >= __products.Length)
						continue;
					if (!_iapProducts.GetUnlock (__products [__productIdx])) {
						newBox = (GameObject)Instantiate (lockItem, Vector3.zero, Quaternion.identity);
						if (null != newBox) {
							newBox.name = lockItem.name;
							newBox.transform.parent = go.transform;
							newBox.transform.localPosition = lockItem.transform.localPosition;
							newBox.transform.localRotation = lockItem.transform.localRotation;
						}

						// The smaller lock on the matching pack selector is only added when the
						// IsLockItem preference is non-zero.
						if (PlayerPrefs.GetInt ("IsLockItem") == 0) {
							continue;
						}
						if (null != _goPackSelect && _goPackSelect.Length > 0) {
							MiniPackSelect _packSelect = _goPackSelect.First (tr => tr.packIndex == __productIdx);

							newBox = (GameObject)Instantiate (lockItem, Vector3.zero, Quaternion.identity);
							if (null != newBox) {
								newBox.name = lockItem.name;
								newBox.transform.parent = _packSelect.transform;
								newBox.transform.localPosition = new Vector3 (70f, -70f, -1f);
								newBox.transform.localScale = new Vector3 (0.6f, 0.6f, 1f);
								newBox.transform.localRotation = _packSelect.transform.localRotation;
							}
						}
					}
				}
			}
		}
	}

	/*
	 * PlayItem 
	 */

	void GetPurchases(int productIdx){
		// With in-app purchases enabled, this opens the purchase view for the pack's product.
		// Otherwise it opens the full-version view. Both views are parented to uiContainer.
		if(_iapEnable){
			if(Messenger.eventTable.ContainsKey("mg_iapCreateUIView")){
				Messenger.Broadcast<string, GameObject>("mg_iapCreateUIView", __products[productIdx], uiContainer);
			} else {
				Debug.LogError(MgUnityExtension.AddTime(gameObject.name + ":IAPUILockButton: Not config InApp!"));
			}
		} else {
			if(Messenger.eventTable.ContainsKey("mg_gfvCreateUIView")){
				Messenger.Broadcast<GameObject, GameObject>("mg_gfvCreateUIView", uiContainer, null); //Get Full Version
			} else {
				Debug.LogError(MgUnityExtension.AddTime(gameObject.name + ":IAPUILockButton: Not config Get Full Version !"));
			}
		}
	}

	/// <summary>
	/// Only a successful purchase or restore refreshes the locks.
	/// </summary>
	void OnActionComplete (IAPAction command, string a_productId, bool didSucceed, string error){
		if (!didSucceed)
			return;

		if (command == IAPAction.Restore || command == IAPAction.Purchase) {
			OnUnlockProduct (true);
		}
	}

	/// <summary>
	/// A successful idle restore refreshes the locks the same way.
	/// </summary>
	void OnIdleRestored (bool checkProductId, string a_productId, bool didSucceed, string error){
		if (!didSucceed)
			return;

		OnUnlockProduct (true);
	}

	/// <summary>
	/// Destroys the lock overlay of every gallery box whose product is unlocked. The overlay is
	/// only recognized when it is child 0 and its name contains "lockItem".
	/// </summary>
	void DestroyLock(){
		InAppProducts iapProducts = InAppProducts.instance;

		int __productIdx = 0;
		int count = __products.Length;
		foreach (KeyValuePair<int, GameObject> go in _items) {
			if (int.TryParse (go.Value.tag, out __productIdx)) {
				if (iapProducts.GetUnlock (__products [__productIdx])) {
					GameObject button = go.Value.transform.GetChild(0).gameObject;
					if (button.name.Contains ("lockItem")) {
						Destroy (button);
					}
				}
			}
		}

		// Pack selector locks exist only when the IsLockItem preference is non-zero, so they are
		// cleaned up only in that case.
		if (PlayerPrefs.GetInt ("IsLockItem") == 0) {
			return;
		}

		MiniPackSelect[] _goPackSelect = _currentUI.GetComponentsInChildren<MiniPackSelect> ();
		if (null != _goPackSelect && _goPackSelect.Length > 0) {
			
			foreach (MiniPackSelect packSelect in _goPackSelect) {
				if (iapProducts.GetUnlock (__products [packSelect.packIndex])) {
					if (null != packSelect) {
						Transform[] _lockButtons = packSelect.gameObject.GetComponentsInChildren<Transform> ();

						foreach (Transform _lockButton in _lockButtons) {
							if (_lockButton.gameObject.name == "lockItem") {
								Destroy (_lockButton.gameObject);
							}
						}
					}
				}
			}
		}		
	}

	/// <summary>
	/// Called with false, this does nothing.
	/// </summary>
	void OnUnlockProduct(bool productRefreshed){
		if (!productRefreshed)
			return;

		if (System.Array.TrueForAll<String> (__products, AllProductsOpened) || InAppProducts.instance.GetUnlock ("com.BrideTia.MiniLite.AllPack")) {
			// When everything is unlocked, the screen fades out. After one second the locks are
			// removed, Free is swapped for Paid if Free is showing, and the screen fades back in.
			Fading.instance.BeginFade (1);
			StartCoroutine (
				MgCoroutineHelper.WaitThenCallback (1f, () => {
					if(_currentUI.name == "Free"){
						DestroyLock();

						_currentUI.SetActive(false);
						_currentUI = uiType.First(n => n.name == "Paid");
						if (null != _currentUI) {
							_currentUI.SetActive (true);
						}
					}
					Fading.instance.BeginFade (-1);
				})
			);
		} else {
			// With only some packs bought, just the locks of the unlocked packs are removed.
			DestroyLock ();
		}
	}

	/// <summary>
	/// Predicate used with Array.TrueForAll to test whether every product id is unlocked.
	/// </summary>
	static bool AllProductsOpened (string product){
		InAppProducts iapProducts = InAppProducts.instance;
		return iapProducts.GetUnlock (product);
	}

	#endregion

	#region Setup Methods
	/// <summary>
	/// Registers the purchase, clear-menu and restore listeners at once. MiniOnClickPack is only
	/// registered once the helper callback with argument 3 has run.
	/// </summary>
	protected override void Awake () {
		base.Awake ();
		Messenger.AddListener<bool>("mg_iapUIViewAfterClose", OnUnlockProduct);
		Messenger.AddListener("DoClearMenu", DoAfterClear);
		Messenger.AddListener<IAPAction, string, bool, string>("mg_iapActionComplete", OnActionComplete);
		Messenger.AddListener<bool, string, bool, string>("mg_iapIdleRestored", OnIdleRestored);

		StartCoroutine(
			MgCoroutineHelper.WaitThenCallback(3, ()=>{
				Messenger.AddListener<int, int>("MiniOnClickPack", OnPackTap);
			})
		);

		GlobalSingletonBehaviour<AppState>.instance.AppLanguageChanged += OnAppLanguageChanged;

		RENNOVIA.Services.CrossPromotion.OpenUIViewPromo.lockPromoTouches = true;
		Input.multiTouchEnabled = true;
	}

	/// <summary>
	/// Fades out, then after 0.9 seconds closes the info view that matches the app type and loads
	/// scene index 2.
	/// </summary>
	void DoAfterClear(){
		Fading.instance.BeginFade (1);

		const float _delay = 0.9f;

		StartCoroutine (MgCoroutineHelper.WaitThenCallback (_delay, () => {
			GameObject _infoUIView;

			if (AppSettings.instance.appInfo.activeAppType == MageAppType.paid || AppSettings.instance.appInfo.activeAppType == MageAppType.admob) {
				_infoUIView = GameObject.Find ("infoUIView(Clone)");
			} else {
				_infoUIView = GameObject.Find ("infoUIViewLite(Clone)");
			}

			_infoUIView.GetComponentInChildren<CloseUIView> ().Invoke ("DoTouch", 0f);
			SceneManager.LoadScene (2);
		}));
	}

	/// <summary>
	/// The steps run in a set order. The UI is chosen before OnUnLockProducts, _appState is set
	/// before any lock check, and the sizes are known before boxes are placed.
	/// </summary>
	void Start () {
		Application.targetFrameRate = 60;
		_iapEnable = AppSettings.instance.iap.enabled;
		_currentUI = null;

		// Every app type other than paid gets the Free UI.
		if(AppSettings.instance.appInfo.activeAppType != MageAppType.paid){
			_currentUI = uiType.First (go => go.gameObject.name == "Free");
			
			if (!_currentUI.activeSelf) {
				_currentUI.SetActive (true);
			}
		} else {
			_currentUI = uiType.First (go => go.gameObject.name == "Paid");
			
			if (!_currentUI.activeSelf) {
				_currentUI.SetActive (true);
			}
		}

		OnUnLockProducts ();

		_appState = GlobalSingletonBehaviour<AppState>.instance;
		__recalcRange = true;
		// Registers this object as the instance behind the static accessors.
		__hInstance = this;

		int _startPackIndex = PlayerPrefs.GetInt ("MG_packIdx", 0);
		_itemIndex = PlayerPrefs.GetInt ("MG_boxIdx", 0);

		if (null == workCamera) {
			workCamera = Camera.main;
		}

		// Raycasts reach at least as far as the camera's far clip plane.
		_colliderDistance += workCamera.farClipPlane;

		if (null == uiContainer) {
			uiContainer = MgUnityExtension.FindChild (workCamera.gameObject, "UIContainer");
		}

		if (null == tkIgnoreBounds || tkIgnoreBounds.Length < 1) {
			tkIgnoreBounds = GameObject.FindGameObjectsWithTag ("TKIgnoreBound");
		}

		if (null == tkIgnoreBounds) {
			tkIgnoreBounds = new GameObject[0];
		}
		
		// An aspect with no entry falls back to AspectOthers, which the getter guarantees exists.
		MageAppAspectRatio _aspect = _appState.aspect;
		if (!ItemDistanceByAspect.ContainsKey(_aspect)) {
			_aspect = MageAppAspectRatio.AspectOthers;
		}

		_itemDistance = ItemDistanceByAspect [_aspect];
		
		Bounds _sourceBoxBounds = sourceBoxes [0].GetComponent<Renderer>().bounds;
		_itemW = _sourceBoxBounds.size.x;

		// The step is rounded to a whole number so that box positions cast to int stay exact
		// dictionary keys.
		_itemWFull = Mathf.RoundToInt(_itemW + _itemDistance);
		_galerryH =  _sourceBoxBounds.size.y + 64;

		_galleryBounds = new Bounds(_sourceBoxBounds.center, new Vector3(_itemWFull*3, _galerryH, 0));
		// Screen pixels per world unit for an orthographic camera, along x and y.
		_multiplyUnits = new Vector2 ( Screen.width / ( 2f * workCamera.orthographicSize * workCamera.aspect ),
		                               Screen.height / ( 2f * workCamera.orthographicSize ) );

		_items = new SortedDictionary<int, GameObject>();

		GameObject _dataSource = GameObject.Find ("MainSceneObject");
		countDraft = _dataSource.transform.childCount;
		__galleryLength = _itemWFull * (countDraft - 1);
		__galleryShift = (int)_itemWFull * countDraft;

		Vector3 _newItemPos = Vector3.zero;
		// Integer division centres the strip. With 36 boxes and a step of 620, the first box sits
		// at -18 * 620 = -11160 and the last at 10540.
		_newItemPos.x = - (countDraft / 2 * _itemWFull);

		for (int i = 0; i < countDraft; i++) {
			GameObject _packInfo = _dataSource.transform.GetChild(i).gameObject;
			int _itemPackIndex = _packInfo.GetComponent<MiniItemController>().packIndex;

			// A pack index outside 0 to 5 falls back to pack 0.
			if(_itemPackIndex < 0 || _itemPackIndex > 5){
				_itemPackIndex = 0;
			}

			//Create Active Window on scene
			GameObject _newBox = (GameObject)Instantiate(sourceBoxes[_itemPackIndex], 
			                                             Vector3.zero,
			                                             Quaternion.identity);

			_newBox.name = sourceBoxes[_itemPackIndex].name + i.ToString();

			// The box is keyed by its local x before it is placed there.
			_items.Add ( (int)_newItemPos.x, _newBox);
			_newBox.transform.parent = base.transform;
			_newBox.transform.localPosition = _newItemPos;
			_newItemPos.x += _itemWFull;

			//Instanse Item on "Window"
		
			GameObject _item = (GameObject)Instantiate(_packInfo, Vector3.zero, Quaternion.identity);
			_item.transform.parent = _newBox.transform;
			_item.transform.localPosition = Vector3.zero;

			//Create Nickname for sandboxe
			GameObject _newGO = new GameObject("sandBox");
			// An empty child named sandBox is added under each item, and the item controller is
			// pointed back at its source object.
			_newGO.transform.parent = _item.transform;

				MiniItemController _sandBoxController = _item.GetComponent<MiniItemController> ();
				_sandBoxController.source = _packInfo;
				_sandBoxController.packIndex = _itemPackIndex;
			// Looker components are stripped from the gallery copies, including those on inactive
			// children.
			foreach (Looker l in _item.GetComponentsInChildren<Looker>(true)) {
				DestroyObject (l);
			}
				_item.SetActive (true);
		}

		LoadPromo ();
		
		_lastTimeOfStartActScenario = Time.time;

		__firstClickToPack = true;
		AddRecognizers();
		UpdateItemInGallery ();
		// Restores the saved pack and box. This works because UpdateItemInGallery has just set an
		// active box, which OnPackTap requires.
		OnPackTap (_startPackIndex, _itemIndex);

		StartCoroutine (AsyncRunActiveScenario ());
	}

	/// <summary>
	/// Removes every cross box and icon, then loads the icons for the new language. _islangChanged
	/// makes the add and remove calls refresh the gallery straight away.
	/// </summary>
	void OnAppLanguageChanged (LanguageChangedEventArgs args){
		_islangChanged = true;
		GlobalSingletonBehaviour<CrossManager>.instance.RemoveAllActiveIcons ();

		for (int i = 0; i < _crossPack.Count; i++) {
			RemoveCrossItem (_crossPack [i]);
		}
		_crossPack.Clear ();
		GlobalSingletonBehaviour<CrossManager>.instance.ChangedLanguage ();

		LoadPromo ();
	}

	/// <summary>
	/// PromoPosition is a comma list with one slot per pack. Each non-zero slot i takes the next
	/// icon and puts a cross box after pack i. For example, "0,1,0,1,0" with two icons puts icon 0
	/// after pack 1 and icon 1 after pack 3.
	/// </summary>
	void LoadPromo(){
		string[] _masPos = PlayerPrefs.GetString ("PromoPosition", "0,0,0,0,0").Split (new char[]{ ',' });

		List<PromoIconCopy> _promoIconCopies = GlobalSingletonBehaviour<CrossManager>.instance.GetIconCopiesForCurrentLanguage ();

		if(null == _promoIconCopies || _promoIconCopies.Count() == 0 )
			return;

		int __countCross = 0;
		// The loop stops once the icons run out.
		for (int i = 0; i < _masPos.Count (); i++) {
			if (_masPos [i] == "0") {
				continue;
			} else {
				if (_promoIconCopies.Count () < i) {
					break;
				}

				if (_promoIconCopies.Count () <= __countCross) {
					break;
				}

				if (_promoIconCopies [__countCross] != null) {
					AddCrossItem (i, _promoIconCopies [__countCross]);
					__countCross++;
				}
			}
		}
	}

	#endregion

	#region Unity Methods
	/// <summary>
	/// Saves the pack of the active box and the item index taken from its playable child's name.
	/// With no active box, the item index is saved as 0.
	/// </summary>
	void OnDisable(){
		if (_activeItem != null) {
			GameObject _lockButton = _activeItem.transform.GetChild(0).gameObject;
			if (_lockButton.name.Contains ("lockItem")) {
				_lockButton = _activeItem.transform.GetChild(1).gameObject;
			}
			if(!int.TryParse(_lockButton.name[2].ToString(), out _itemIndex)){
				_itemIndex = 0;
			}
		}else{
			_itemIndex = 0;
		}

		PlayerPrefs.SetInt ("MG_packIdx", _packIndex);
		PlayerPrefs.SetInt ("MG_boxIdx", _itemIndex);
		PlayerPrefs.Save ();
	}

	/// <summary>
	/// Each Messenger listener is removed only when its event is still in the table.
	/// </summary>
	void OnDestroy (){
		__hInstance = null;

		if (Messenger.eventTable.ContainsKey ("mg_iapUIViewAfterClose")) {
			Messenger.RemoveListener<bool> ("mg_iapUIViewAfterClose", OnUnlockProduct);
		}
		if (Messenger.eventTable.ContainsKey ("DoClearMenu")) {
			Messenger.RemoveListener ("DoClearMenu", DoAfterClear);
		}

		if (Messenger.eventTable.ContainsKey ("mg_iapActionComplete")) {
			Messenger.RemoveListener<IAPAction, string, bool, string> ("mg_iapActionComplete", OnActionComplete);
		}
		
		if (Messenger.eventTable.ContainsKey ("mg_iapIdleRestored")) {
			Messenger.RemoveListener<bool, string, bool, string> ("mg_iapIdleRestored", OnIdleRestored);
		}

		if (Messenger.eventTable.ContainsKey ("MiniOnClickPack")) {
			Messenger.RemoveListener<int, int> ("MiniOnClickPack", OnPackTap);
		}

		GlobalSingletonBehaviour<AppState>.instance.AppLanguageChanged -= OnAppLanguageChanged;

		RemoveRecognizers ();

	}
	#endregion

	#region Recognizer Methods
	private void RemoveRecognizers(){
		if( null != _tapRecognizer ) {
			TouchKit.removeGestureRecognizer( _tapRecognizer );
			_tapRecognizer = null;
		}

		if( null != _panRecognizer ) {
			TouchKit.removeGestureRecognizer( _panRecognizer );
			_panRecognizer = null;
		}

		if( null != _swipeRecognizer ) {
			TouchKit.removeGestureRecognizer( _swipeRecognizer );
			_swipeRecognizer = null;
		}
	}

	/// <summary>
	/// The local variables here form state shared by the gesture closures: the last swipe velocity
	/// and its time, and whether a pan is under way.
	/// </summary>
	private void AddRecognizers(){
		RemoveRecognizers ();

		// A pan that ends with the active box less than 0.45 of a step from the centre can still
		// nudge the strip one box.
		float shortPushRange = 0.45f * _itemWFull;
		float shortPushTime = 1.1f;
		float swipeStartTime = Time.time;

		float unitsPerPixel = TouchKit.instance.pixelsToUnityUnitsMultiplier.x;
		float pixelIsPerCm = TouchKit.instance.ScreenPixelsPerCm;

		float swipeVelocity = 0;
		float changeDirectionCoeff = shortPushRange / pixelIsPerCm;

		// Converts the gallery bounds into a screen-space frame centred on the gallery's screen
		// point. All three gestures only count inside it.
		TKRect _rect = new TKRect (_multiplyUnits.x * _galleryBounds.size.x, _multiplyUnits.y * _galleryBounds.size.y,
		                           workCamera.WorldToScreenPoint (_galleryBounds.center));

		//----- TAP -----
		_tapRecognizer = new TKTapRecognizer(0.8f, shortPushTime);
		_tapRecognizer.boundaryFrame = _rect;
		// A recognized tap clears any stored swipe velocity before it is handled.
		_tapRecognizer.gestureRecognizedEvent += (r) => {
			if( r.state == TKGestureRecognizerState.Recognized) {
				swipeVelocity = 0;
				Vector2 _touchLocation = r.touchLocation();
				OnBoxTap(new Vector3(_touchLocation.x, _touchLocation.y, 0));
			}
		};

		//----- SWIPE -----
		_swipeRecognizer = new TKSwipeRecognizer (TKSwipeDirection.Horizontal, 1, 1.5f);
		_swipeRecognizer.boundaryFrame = _rect;
		_swipeRecognizer.gestureRecognizedEvent += (r) => {
			swipeVelocity = 0;
			if(lockItemController)
				return;

			if (r.state == TKGestureRecognizerState.Recognized) {
				// Converts the swipe speed into world units. A left swipe is stored as a negative
				// value.
				swipeVelocity = unitsPerPixel * r.swipeVelocity * pixelIsPerCm;
				swipeStartTime = Time.time;
				if(r.completedSwipeDirection == TKSwipeDirection.Left){
					swipeVelocity = -swipeVelocity;
				}
			}
		};

		//----- PAN -----
		bool noPan = true;
		// The active box at the start of a pan, used later to tell whether the pan already changed
		// the active box.
		bool panStarting = false;
		GameObject prevItem = _activeItem;
		_panRecognizer = new TKPanRecognizer(0.5f);
		_panRecognizer.boundaryFrame = _rect;
		_panRecognizer.gestureRecognizedEvent += (r) => {
			// Each pan update stops any smooth move and shifts the strip by the pan delta
			// converted to world units.
			if(lockItemController || TouchInLockArea(r.touchLocation()))
				return;

			_smoothIsMoving = false;
			noPan = false;

			if(!panStarting){
				panStarting = true;
				prevItem = _activeItem;
			}
			
			_v_cached = base.transform.localPosition;

			_v_cached.x += unitsPerPixel * r.deltaTranslation.x;

			UpdateScrollBox (_v_cached);
		};

		// When the pan ends, the strip eases so that a box lands at world x 0. The boxes it moves
		// past come from the swipe speed, or from a short nudge.
		_panRecognizer.gestureCompleteEvent += (r) => {
			panStarting = false;
			if(lockItemController || _activeItem == null)
				return;

			if(noPan)
				return;

			int changeBoxCount = 0;
			float swipeTime = Time.time - swipeStartTime;
			float absSwipeVelocity = Mathf.Abs(swipeVelocity);

			// Faster swipes scale up. With a step of 620, a speed of 3000 gives round(0.5 * 3000 /
			// 620) = 2 boxes, and a speed of 5000 gives round(5000 / 620) = 8.
			if (swipeTime <= timeSwipeReaction) {
				if(absSwipeVelocity < 4200){
					changeBoxCount = Mathf.RoundToInt(0.5f * swipeVelocity / _itemWFull);
				}
				else if(absSwipeVelocity < 6500){
					changeBoxCount = Mathf.RoundToInt(swipeVelocity / _itemWFull);
				} else {
					changeBoxCount = Mathf.RoundToInt(1.5f * swipeVelocity / _itemWFull);
				}
			}

			swipeVelocity = 0;
			float isMovingTime = 0.5f;

			// With no swipe, the strip moves one box in the pan's direction, but only if the
			// active box stayed the same during the pan and ended less than 0.45 of a step from
			// the centre.
			if(changeBoxCount == 0) {

				Vector3 _pos = _activeItem.transform.position;
				if(Mathf.Abs(_pos.x) < shortPushRange && Mathf.Abs(r.deltaTranslation.x) >= 1){
					Vector3 _prevItemPos = prevItem.transform.position;
					if(Mathf.Abs(_prevItemPos.x - _activeItem.transform.position.x) < _itemWFull){
						changeBoxCount = (int)Mathf.Sign(r.deltaTranslation.x);
					}

				}
			} else {
				// The duration grows with the count between 0.5 and 0.8 seconds. Negative counts
				// always clamp to 0.5.
				isMovingTime = Mathf.Clamp(0.4f + 0.1f * changeBoxCount, 0.5f, 0.8f);
			}

			//Check Changing ActiveBox
			_v_cached = base.transform.localPosition;

			// Brings the box that is changeBoxCount steps left of the active one to world x 0. A
			// positive count moves the strip to the right.
			_v_cached.x -= ((_activeItem.transform.position.x) - changeBoxCount * _itemWFull);
			_smoothIsMoving = true;
			noPan = true;

			StartCoroutine (AsyncMoveBetweenPoints (base.transform.localPosition, _v_cached, isMovingTime));
		};


		//Add all recognizers
		TouchKit.addGestureRecognizer(_panRecognizer);
		TouchKit.addGestureRecognizer(_swipeRecognizer);
		TouchKit.addGestureRecognizer(_tapRecognizer);
	}	
	#endregion

	#region Scroll and Gallery Method
	/// <summary>
	/// Moves the strip to newPosition. If that move brings an end of the strip too close, boxes
	/// from the far end are moved across by __galleryShift first. The dictionary is then rebuilt
	/// with the new keys.
	/// </summary>
	void UpdateScrollBox(Vector3 newPosition){
		Vector3 _pos = base.transform.localPosition;
		if (newPosition.x > _pos.x) {
			// Moving right, the wrap happens when the rightmost box would pass __galleryLength
			// minus one step. For example, with 36 boxes of 620 this happens once the strip
			// reaches x 10540.
			if (newPosition.x + __maxLocal >= __galleryLength - _itemWFull) {
				__recalcRange = true;
				// Every box right of the leftmost six jumps left by the whole gallery. In the
				// example, keys -7440 to 10540 become -29760 to -11780, and the strip stays
				// continuous.
				int _mLocal = (int)__minLocal + 5 * (int)_itemWFull;
				SortedDictionary<int, GameObject> _newItems = new SortedDictionary<int, GameObject> ();

				foreach (int key in _items.Keys) {
					if (key > _mLocal) {
						_pos = _items [key].transform.localPosition;
						_pos.x -= __galleryShift;
						_items [key].transform.localPosition = _pos;
					}
					_newItems.Add ((int)_items [key].transform.localPosition.x, _items [key]);
				}
				_items.Clear ();
				_items = null;
				_items = _newItems;

			}
		} else if (newPosition.x < _pos.x) {
			// Moving left is the mirror case: every box left of the rightmost six jumps right by
			// the whole gallery.
			if (-newPosition.x - __minLocal >= __galleryLength - _itemWFull) {
				__recalcRange = true;
				int _mLocal = (int)__maxLocal - 5 * (int)_itemWFull;
				SortedDictionary<int, GameObject> _newItems = new SortedDictionary<int, GameObject> ();

				foreach (int key in _items.Keys) {
					if (key < _mLocal) {
						_pos = _items [key].transform.localPosition;
						_pos.x += __galleryShift;
						_items [key].transform.localPosition = _pos;
					}
					_newItems.Add ((int)_items [key].transform.localPosition.x, _items [key]);
				}
				_items.Clear ();
				_items = null;
				_items = _newItems;
			}
		}

		// The position is set after any wrap, and the active box and scales are refreshed at the
		// new position.
		base.transform.localPosition = newPosition;
		UpdateItemInGallery ();
	}

	/// <summary>
	/// Picks the box closest to world x 0 as the active box and scales each box by its distance
	/// from the centre. When __recalcRange is set, it also refreshes the local x range and the pack
	/// tags of both ends.
	/// </summary>
	void UpdateItemInGallery(){
		int _firstKey = 0;

		// The first key is the smallest one, so it belongs to the leftmost box and seeds the range
		// and the active box.
		foreach(int key in _items.Keys){
			_firstKey = key;
			break;
		}

		if (_activeItem == null) {
			activeItem = _items [_firstKey];
		}

		if (__recalcRange) {
			__minLocal = _items [_firstKey].transform.localPosition.x;
			if (!int.TryParse (_items [_firstKey].tag, out _startPack)) {
				_startPack = 0;
			}

			__maxLocal = _items [_firstKey].transform.localPosition.x;
			if (!int.TryParse (_items [_firstKey].tag, out _endPack)) {
				_endPack = 5;
			}
		}

		foreach (GameObject item in _items.Values) {

			if (__recalcRange) {
				Vector3 _lPos = item.transform.localPosition;
				float _l = _lPos.x;

				if (_l < __minLocal) {
					__minLocal = _l;

					if (!int.TryParse (item.tag, out _startPack)) {
						_startPack = 0;
					}
				}

				if (_l > __maxLocal) {
					__maxLocal = _l;
					if (!int.TryParse (item.tag, out _endPack)) {
						_endPack = 5;
					}
				}
			}

			//Get Active Item before Update Scale
			Vector3 _ipos = item.transform.position;
			float _x = _ipos.x;

			{
				// A box only replaces the active one if it is strictly closer to the centre, so on
				// a tie the box already chosen stays.
				if(Mathf.Abs(_activeItem.transform.position.x) > Mathf.Abs(_x)){
					activeItem = item;
				}
			}
			
			float _scale = 1f;
			
			// Only boxes within one box width of the centre grow. At x 0 the scale is 1 + growth,
			// and at half a width away it is 1 + growth * sin(pi/4), about 1.14 for a growth of
			// 0.2.
			if (Mathf.Abs (_x) < _itemW) {
				_scale += activeItemGrowth * Mathf.Sin ((_itemW - Mathf.Abs (_x)) / _itemW * PI05);
			}
			
			item.transform.localScale = new Vector3 (_scale, _scale, 1);
		}

		__recalcRange = false;
	}
	#endregion

	#region AutoPlay Corrutines
	/// <summary>
	/// Idle playback. Once a second, if no move or tap has happened for a random 5 to 7.5 seconds,
	/// it waits for any move or lock to end, then announces the active box's playable child with
	/// MiniOnActiveItem.
	/// </summary>
	IEnumerator AsyncRunActiveScenario () {
		yield return null;
		float _scenarioInterval = UnityEngine.Random.Range (5f, 7.5f);

		while (!_isRunningItem) {
			yield return new WaitForSeconds (1f);
			if (Time.time - _lastTimeOfStartActScenario > _scenarioInterval && _activeItem) {
				
				while (_smoothIsMoving || lockItemController) {
					yield return null;
				}
				
				if (!_isRunningItem) {
						if (Messenger.eventTable.ContainsKey ("MiniOnActiveItem")) {
							if (_activeItem == null || _activeItem.transform.GetChild (0) == null) {
								yield return null;
							}

							GameObject _gameObject = _activeItem.transform.GetChild (0).gameObject;

							if (_gameObject.name.Contains ("lockItem")) {
								_gameObject = _activeItem.transform.GetChild (1).gameObject;
							}
							Messenger.Broadcast<GameObject> ("MiniOnActiveItem", _gameObject);


						}
						_lastTimeOfStartActScenario = Time.time;
						_scenarioInterval = UnityEngine.Random.Range (5f, 7.5f);
				}
			}
		}
	}

	/// <summary>
	/// Eases the strip from start to end over time seconds, with each step passing through
	/// UpdateScrollBox. It stops part way if a new pan clears _smoothIsMoving. At the end it resets
	/// the idle timer and announces the active box and pack.
	/// </summary>
	IEnumerator AsyncMoveBetweenPoints(Vector3 start, Vector3 end, float time){
		if (!_smoothIsMoving)
			yield break;
		
		float t = 0;
		
		Vector3 move = end - start;

		UpdateScrollBox (base.transform.localPosition);
		while (t < 1) {

			if(!_smoothIsMoving)
				yield break;

			t += Time.deltaTime * (1/time);
			
			// sin(acos(1 - t)) equals sqrt(2t - t^2), a curve that starts fast and slows down. At
			// t = 0.5 the strip has covered about 87 percent of the move.
			UpdateScrollBox (move * Mathf.Sin(Mathf.Acos(1f - t)) + start);
			
			yield return null;
		}
		UpdateScrollBox (end);
		_smoothIsMoving = false;

		_lastTimeOfStartActScenario = Time.time;

		if (Messenger.eventTable.ContainsKey ("MiniOnActiveItem")) {
			GameObject _gameObject = _activeItem.transform.GetChild(0).gameObject;
			if (_gameObject.name.Contains ("lockItem")) {
				_gameObject = _activeItem.transform.GetChild(1).gameObject;
			}
			Messenger.Broadcast<GameObject> ("MiniOnActiveItem", _gameObject);
		}

		if (Messenger.eventTable.ContainsKey ("MiniOnSelectPack")) {
			Messenger.Broadcast<int> ("MiniOnSelectPack", _packIndex);
		}
	}

	/// <summary>
	/// The same easing as AsyncMoveBetweenPoints, but a pan cannot interrupt it, and taps stay
	/// locked until it ends.
	/// </summary>
	IEnumerator AsyncMovePack(Vector3 start, Vector3 end, float time){
		_tapLock = true;
		_isMovingPack = true;

		float t = 0;		
		UpdateScrollBox (base.transform.localPosition);
		Vector3 move = end - start;

		while (t < 1) {
			t += Time.deltaTime * (1/time);
			
			UpdateScrollBox (move * Mathf.Sin(Mathf.Acos(1f - t)) + start);
			
			yield return null;
		}
		
		UpdateScrollBox (end);
		_lastTimeOfStartActScenario = Time.time;

		_tapLock = false;
		_isMovingPack = false;

		if (Messenger.eventTable.ContainsKey ("MiniOnActiveItem")) {
			GameObject _gameObject = _activeItem.transform.GetChild(0).gameObject;
			if (_gameObject.name.Contains ("lockItem")) {
				_gameObject = _activeItem.transform.GetChild(1).gameObject;
			}
			Messenger.Broadcast<GameObject> ("MiniOnActiveItem", _gameObject);
		}

		if (Messenger.eventTable.ContainsKey ("MiniOnSelectPack")) {
			Messenger.Broadcast<int> ("MiniOnSelectPack", _packIndex);
		}
	}
	#endregion

	#region Cross Pacck
	/// <summary>
	/// Records the smallest and largest keys of _items, leaving the old values in place when the
	/// dictionary is null or empty.
	/// </summary>
	void MaxMinKeys(){
		if (_items == null) {
			return;
		}

		if (_items.Count == 0) {
			return;
		}

		foreach (KeyValuePair<int, GameObject> _item in _items) {
			_minKey = _item.Key;
			_maxKey = _item.Key;
			break;
		}

		foreach (KeyValuePair<int, GameObject> _item in _items) {
			if (_item.Key > _maxKey) {
				_maxKey = _item.Key;
			}
			if (_item.Key < _minKey) {
				_minKey = _item.Key;
			}
		}
	}

	/// <summary>
	/// Inserts one promo box to the right of the last box in a run of boxes tagged pack. The run's
	/// end is found by checking the next key, and when the box is the rightmost one, it wraps to
	/// the leftmost.
	/// </summary>
	void AddCrossItem(int pack, PromoIconCopy cross){
		MaxMinKeys ();

		if (_items == null) {
			return;
		}

		foreach (KeyValuePair<int, GameObject> _item in _items) {
			if (_item.Value == null)
				continue;
			if (_item.Value.tag == pack.ToString ()) {

				bool _isRight = false;

				// The rightmost box has no key to its right, so its neighbour is the leftmost box,
				// because the strip wraps.
				bool _rightPack = _item.Key != _maxKey;
				
				if (_rightPack){
					_isRight = _items[_item.Key + (int)_itemWFull].tag == pack.ToString();
				}
				else{
					_isRight = _items[_minKey].tag == pack.ToString();
				}
				if (!_isRight) {
					// The promo box is a copy of the pack's source box with its first child
					// removed, so it keeps the pack tag. That shared tag is how RemoveCrossItem
					// finds it again as the new end of the run.
					GameObject _newBox = (GameObject)Instantiate (sourceBoxes [pack]);
					if (_newBox.transform.childCount > 0) {
						Destroy (_newBox.transform.GetChild(0).gameObject);
					}
					
					Bounds _parBounds = CrossUtils.GetRendBounds (_newBox.transform.gameObject);

					GameObject _adsPromo = (GameObject)Instantiate (newAdsPromo);
					_adsPromo.transform.parent = _newBox.transform;
					_adsPromo.transform.localPosition = new Vector3 (0, -270, -10);
					_adsPromo.transform.localScale = new Vector3 (0.82f, 0.82f, 1);
					
					cross.SetParent (_newBox.transform, new Vector3 (0, 60f, -5), 0.83f * Vector3.one);
					
					_crossPack.Add (pack);
					
					_newBox.transform.parent = this.transform;
					_newBox.transform.position = _item.Value.transform.position + Vector3.right * _itemWFull;
					
					// After the rightmost box, the new box simply gets the next key. In the
					// middle, every later box moves one step right. For example, with pack boxes
					// at 0 and 620, the promo box takes 1240 and the old 1240 moves to 1860.
					if (!_rightPack) {
						_items.Add (_maxKey + (int)_itemWFull, _newBox);
					} else {
						SortedDictionary<int, GameObject> _newItems = new SortedDictionary<int, GameObject> ();
						
						foreach (var _itemsKVP in _items) {
							if (_itemsKVP.Key <= _item.Key) {
								_newItems.Add (_itemsKVP.Key, _itemsKVP.Value);
							} else {
								_newItems.Add (_itemsKVP.Key + (int)_itemWFull, _itemsKVP.Value);
								_itemsKVP.Value.transform.position += Vector3.right * _itemWFull;
							}
						}
						
						_newItems.Add (_item.Key + (int)_itemWFull, _newBox);
						_items = _newItems;
					}
					
					// The gallery gains one step, which keeps the wrap distance equal to the box
					// count times the step.
					__galleryLength += _itemWFull;
					__galleryShift += (int)_itemWFull;

					break;
				}
			}
		}
		
		if (_islangChanged) {
			UpdateItemInGallery ();
		}
	}

	/// <summary>
	/// Removes the box at the end of the run of boxes tagged pack, which is the promo box that
	/// AddCrossItem placed there. Every later box moves one step left, and the gallery shrinks by
	/// one step.
	/// </summary>
	void RemoveCrossItem(int pack){
		MaxMinKeys ();

		foreach (KeyValuePair<int, GameObject> _item in _items) {
			if (_item.Value.tag == pack.ToString ()) {

				bool _isRight = false;

				bool _rightPack = _item.Key != _maxKey;

				if (_rightPack){
					_isRight = _items[_item.Key + (int)_itemWFull].tag == pack.ToString();
				}else{
					_isRight = _items[_minKey].tag == pack.ToString();
				}

				if (!_isRight) {
					int _removedKey = _item.Key;
					SortedDictionary<int, GameObject> _newItems = new SortedDictionary<int, GameObject> ();

					foreach (var _itemsKVP in _items) {
						if (_itemsKVP.Key < _removedKey) {
							_newItems.Add (_itemsKVP.Key, _itemsKVP.Value);
						} else if (_itemsKVP.Key > _removedKey) {
							_newItems.Add (_itemsKVP.Key - (int)_itemWFull, _itemsKVP.Value);
							_itemsKVP.Value.transform.position -= Vector3.right * _itemWFull;
						}
					}
					
					Destroy (_items [_removedKey]);
					_items = _newItems;
					
					__galleryLength -= _itemWFull;
					__galleryShift -= (int)_itemWFull;
					break;
				}
			}
		}

		if (_islangChanged) {
			UpdateItemInGallery ();
		}
	}

	#endregion
}

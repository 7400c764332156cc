/*
 * Drives the drawing screen's sprite GUI. Start finds the named widgets once. Each frame, Update
 * reads a click on the widget under the mouse and acts on the text after the first colon of its
 * name. Color widgets carry their color after '='. ParseColor turns that into the marker color or
 * the eraser flag on the shared ContourAnalyzisSettings singleton. A swirl widget whose name ends
 * in 'random' picks an unused color from a pool when its spin ends. Prev/next arrows step the draw
 * stage, and the home button may show a rate prompt, counted in PlayerPrefs, before fading out and
 * loading scene 2.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.XPath;

using Beldero.Utils;

[MonoBehaviourSingleton(OnlyActive = true)]
public class GUI_Reactions_New : MonoBehaviourSingleton<GUI_Reactions_New>
{
	/// <summary>
	/// Minimum seconds between two accepted prev/next clicks; it is added to Time.time to set
	/// ArrowRefractoryTime_Next.
	/// </summary>
	public float ArrowRefractoryTime;

	/// <summary>
	/// Time.time before which prev/next clicks are ignored; e.g. a click at 10.0 with
	/// ArrowRefractoryTime 0.5 blocks the arrows until 10.5.
	/// </summary>
	private float ArrowRefractoryTime_Next;

	public bool HideCheatButton;

	//disable turning a screenshot drawing while taking a screenshot
	private SpriteGUIWidget screenshot_widget;
	/// <summary>
	/// Collision mode kept for the screenshot widget so SetScreenshotActive can restore it after
	/// setting None.
	/// </summary>
	private SpriteGUIWidget.CollisionModes screenshot_collision;
	private GameObject screenshot_widget_off;

	public AudioClip Sound_Home;
	public AudioClip Sound_Photo;
	public AudioClip Sound_Replay;
	public AudioClip Sound_PrevNext;
	public AudioClip Sound_RandomColor;
	public AudioClip Sound_Color;
	public AudioClip Sound_Eraser;

	private Screenshotter screenshotter;
	private SceneFader scene_fader;

	/// <summary>
	/// Widgets whose name contains ':color=' and that have a WidgetWobbleReaction, sorted by name
	/// in Start; index i gets z order i+1.
	/// </summary>
	private List<WidgetWobbleReaction> color_wobbles = new List<WidgetWobbleReaction>();
	private WidgetWobbleReaction color_wobble_active;
	/// <summary>
	/// Last selected color that is not the eraser; it is reselected when the draw stage asks for a
	/// random color.
	/// </summary>
	private WidgetWobbleReaction last_selected_noneraser;

	public ParticleSystem random_emitter;
	private WidgetSwirlReaction random_color_swirl;
	/// <summary>
	/// Extra scale the active color widget eases toward; all others ease back to 1.
	/// </summary>
	public float ColorSizeSelected = 1.3f;
	/// <summary>
	/// Per-second easing rate; multiplied by the frame time and clamped to 1, it becomes the lerp
	/// factor.
	/// </summary>
	public float ColorSizeRate = 12;

	/// <summary>
	/// Pool that SelectRandomColor picks from: the hidden ':color=' children of the random swirl,
	/// or, if there are none, every color wobble except eraser and random.
	/// </summary>
	private List<GameObject> random_colors = new List<GameObject>();

	/// <summary>
	/// True when the pool reuses the visible color wobbles, so a pick is raised in z order as well
	/// as shown.
	/// </summary>
	private bool use_wobbles_as_random_colors;

	/// <summary>
	/// Rendered frame count after which a pending random-color request runs; -1 means nothing is
	/// pending.
	/// </summary>
	private int trigger_random_color_allowed = -1;

	private WidgetWobbleReaction WobblePrev;
	private WidgetWobbleReaction WobbleNext;

	private GameObject ArrowPrev;
	private GameObject ArrowPrevOff;
	private GameObject ArrowNext;
	private GameObject ArrowNextOff;

	private GameObject _btnHome;
	private GameObject _uiContainer;

	public GameObject RateAppMenu;
	public GameObject SecondRateAppMenu;
	public GameObject guiElements_parent;

	private GameObject ScenROOT;

	/// <summary>
	/// Shows the arrow's renderer and hides its off child when state is true, and does the reverse
	/// when false; an arrow without an off child is left as it is.
	/// </summary>
	private void SetArrowState(GameObject arrow, GameObject arrow_off, bool state, bool force = false)
	{
		if (arrow_off!=null)
		{
			arrow_off.SetActive (!state);
			arrow.GetComponent<Renderer>().enabled = state;
		}
	}

	/// <summary>
	/// Plays the next arrow's wobble and sound for callers elsewhere without stepping the stage;
	/// does nothing while no instance exists.
	/// </summary>
	public static void TriggerButton_Next()
	{
		if (GUI_Reactions_New.Instance != null) {
			GUI_Reactions_New.Instance.ArrowNext.GetComponent<WidgetWobbleReaction>().TriggerReaction();
			ScenarioUtils.PlaySound(GUI_Reactions_New.Instance.Sound_PrevNext);
		}
	}

	/// <summary>
	/// Guards home_now and the 'arrow' click against repeats; it stays false while a scene load or
	/// a delay is pending.
	/// </summary>
	private bool __unlock_home = true;

	/// <summary>
	/// Blocks the 'drawing' and 'dancing' clicks for two seconds after either one.
	/// </summary>
	private bool __unlock_mode = true;

//for random colors

	private bool random_color_visible;


	private void Start()
	{
		ContourAnalyzisSettings analysis_settings = MonoBehaviourSingleton<ContourAnalyzisSettings>.Instance;

		// Sorts widgets by name suffix. ':color=' widgets join color_wobbles, and a random swirl
		// also hands its ':color=' children to the pool, hidden. ':prev' and ':next' give the
		// arrows, with their first child as the off image, and ':cheat' is removed when
		// HideCheatButton is set.
		ObjectUtils.WalkHierarchy(SpriteGUIController.Instance.transform, delegate(Transform child)
		{
			string widget_name = child.name;

			if (widget_name.Contains(":color=")) 
			{
				//is it random color swirl?
				if(widget_name.EndsWith("random")) {
					random_color_swirl = child.GetComponent<WidgetSwirlReaction>();

					foreach(Transform tfm in child) {
						if(!tfm.name.Contains(":color=")) continue;

						tfm.gameObject.SetActive(false);
						random_colors.Add(tfm.gameObject);
					}
				}


				WidgetWobbleReaction wobble = child.GetComponent<WidgetWobbleReaction>();
				if (wobble != null)
				{
					color_wobbles.Add(wobble);

				}

				
			} else if(widget_name.EndsWith(":prev")) {
				ArrowPrev = child.gameObject;
				if (child.childCount!=0) ArrowPrevOff = child.GetChild(0).gameObject;
				WobblePrev = ArrowPrev.GetComponent<WidgetWobbleReaction>();
			} else if(widget_name.EndsWith(":next")) {
				ArrowNext = child.gameObject;
				if (child.childCount!=0) ArrowNextOff = child.GetChild(0).gameObject;

				WobbleNext = ArrowNext.GetComponent<WidgetWobbleReaction>();
			} else if(widget_name.EndsWith(":home")) {
				WidgetWobbleReaction wobble = child.GetComponent<WidgetWobbleReaction>();
			} else if(widget_name.EndsWith(":cheat")) {
				WidgetWobbleReaction wobble = child.GetComponent<WidgetWobbleReaction>();

				if(HideCheatButton) {
					ObjectUtils.Dispose(child);
				}
			}

		}, true);

		// Sorting by name fixes both the z order set next and the pool order used when the wobbles
		// serve as random colors.
		color_wobbles.Sort(delegate(WidgetWobbleReaction wobble0, WidgetWobbleReaction wobble1) {
			return string.Compare(wobble0.name, wobble1.name);
		});

		UpdateColorWobblesZOrder();

		// No hidden children were found under a random swirl, so the visible colors become the
		// pool.
		if(random_colors.Count == 0) {
			use_wobbles_as_random_colors = true;
			foreach(WidgetWobbleReaction wobble in color_wobbles) {
				if(wobble.name.EndsWith("eraser")) continue;
				if(wobble.name.EndsWith("random")) continue;
				random_colors.Add(wobble.gameObject);
			}
		}

		if (analysis_settings != null)
		{
			// Sets an initial white marker with zero alpha and no sound; both splits find their
			// separator at index 0, leaving the spec '255,255,255,0'.
			ParseColor(":=255,255,255,0", false);
			
			if(random_color_swirl != null) {
				// Starts with the random swirl selected when one exists.
				SelectColor(random_color_swirl.GetComponent<WidgetWobbleReaction>());
			}
		}

		// Both arrows start disabled; Update sets their real state every frame.
		SetArrowState(ArrowPrev, ArrowPrevOff, false, true);
		SetArrowState(ArrowNext, ArrowNextOff, false, true);
		SetScreenshotActive(true);

		screenshotter = SceneObjects.FirstComponent<Screenshotter>();
		scene_fader = SceneObjects.FirstComponent<SceneFader>();
	}


	//for screenshot (insta)
	private void SetScreenshotActive(bool state)
	{
		// With no screenshot widget there is nothing to toggle. Otherwise state is forced false
		// while the Screenshotter is encoding, which keeps the widget unclickable. Update calls
		// this again once encoding returns to None.
		if(screenshot_widget == null) return;

		//disable turning a screenshot drawing while taking a screenshot
		state &= (Screenshotter.ScreenshotEncodingState == Screenshotter.EncodingState.None);


		if(state) { 
			screenshot_widget.CollisionMode = screenshot_collision;
			screenshot_widget.GetComponent<Renderer>().enabled = true;
			if(screenshot_widget_off != null) screenshot_widget_off.GetComponent<Renderer>().enabled = false;
		} else {
			screenshot_widget.CollisionMode = SpriteGUIWidget.CollisionModes.None;
			screenshot_widget.GetComponent<Renderer>().enabled = false;
			if(screenshot_widget_off != null) screenshot_widget_off.GetComponent<Renderer>().enabled = true;

		}
	}
	//end insta


	void Awake()
	{
		// Esc and the rate dialog's close both lead into the home flow; OnDestroy removes these
		// listeners.
		Messenger.AddListener("Esc_Button_Home",new Callback(homeButton));
		Messenger.AddListener("Rate_App_Close",new Callback(home_now));
		Messenger.AddListener("mg_pgSuccess",new Callback(home_now));

		ScenROOT = GameObject.Find("MainSceneObject");
		_btnHome = GameObject.Find("01_button:home");
		_uiContainer = GameObject.Find("UIContainer");

		// Clears any random-color request left over from before this screen loaded.
		ScenarioStages.Stage_Draw.trigger_random_color = false;
	}

	/// <summary>
	/// Decides between going home at once and showing the rate prompt. The prompt is only possible
	/// when '[enddraw]' is set, a review can be requested, and the review key is absent or not
	/// positive. FirstRate counts down from 2 and shows the prompt on the second such visit. After
	/// that, Chancer counts visits and shows it when it reaches ViewRate (default 4).
	/// </summary>
	private void homeButton()
	{
		Messenger.Broadcast<string>("scenariopoint","stoppoint");
		
		var keyPattern = "rennovia_" + typeof(ReviewButton).Name;
		
		// The key joins a fixed prefix with the ReviewButton type name; any positive stored value
		// rules the prompt out.
		bool reviewPossible = ((!PlayerPrefs.HasKey(keyPattern) || PlayerPrefs.GetInt(keyPattern) <= 0) && ReviewRequestProxy.CanRequestReview());
		
		bool isEnddraw = ScenarioPlayer.GetBoolVar("[enddraw]");
		
		if (isEnddraw)
		{
			// CountPers counts finished drawings; home_now resets it when it equals 3 and has the
			// main voice play after the reload.
			PlayerPrefs.SetInt("CountPers",PlayerPrefs.GetInt("CountPers",0)+1);
		}
		
		if (!reviewPossible || (!isEnddraw))
		{
			home_now();
		}
		else
		{
			var FirstRateValue = PlayerPrefs.GetInt("FirstRate",2);
			
			if (FirstRateValue > 0)
			{
				if (FirstRateValue - 1 == 0)
				{
					PlayerPrefs.SetInt("FirstRate",0);
					
					ShowRate();
				}
				else
				{
					PlayerPrefs.SetInt("FirstRate",FirstRateValue - 1);
					
					__unlock_home = true;
					
					home_now();
				}
			}
			else
			{
				if (PlayerPrefs.HasKey("Chancer"))
				{
					PlayerPrefs.SetInt("Chancer",PlayerPrefs.GetInt("Chancer") + 1);
				}
				else
				{
					PlayerPrefs.SetInt("Chancer",1);
				}
				
				if (PlayerPrefs.GetInt("Chancer") >= PlayerPrefs.GetInt("ViewRate",4))
				{
					ShowRate();
				}
				else
				{
					home_now();
				}
			}
		}
	}
	
	private void ShowOldRate()
	{
		_btnHome.SetActive(false);
		
		// Places the menu 9 units along +z from the main camera and scales it by
		// orthographicSize/768, so at size 384 it is half its prefab size; z scale stays 1.
		GameObject go = (GameObject)Instantiate(RateAppMenu);
		
		Camera mainCam = Camera.main;
		
		go.transform.position = mainCam.transform.position + Vector3.forward * 9;
		
		Vector3 scale = go.transform.localScale;
		scale *= (mainCam.orthographicSize / 768.0f);
		scale.z = 1.0f;
		
		go.transform.localScale = scale;
		go.transform.parent = _uiContainer.transform;
		
		// Showing the prompt restarts the Chancer count, so the next prompt needs ViewRate more
		// eligible visits.
		PlayerPrefs.SetInt("Chancer",0);
		
		// Dims the GUI meshes to 30% grey; home_now sets them back to white.
		setGUIColor(new Color(0.3f, 0.3f, 0.3f, 1.0f));
		
		// A render queue of -1 makes the canvas and drawing zone materials use their shader's own
		// queue.
		setRendererQUEUE(-1);
	}
	
	private void ShowIOSRate()
	{
		_btnHome.SetActive(false);
		
		// Same placement as ShowOldRate with the second menu, but without dimming or render queue
		// changes.
		GameObject go = (GameObject)Instantiate(SecondRateAppMenu);
		
		Camera mainCam = Camera.main;
		
		go.transform.position = mainCam.transform.position + Vector3.forward * 9;
		
		Vector3 scale = go.transform.localScale;
		scale *= (mainCam.orthographicSize / 768.0f);
		scale.z = 1.0f;
		
		go.transform.localScale = scale;
		go.transform.parent = _uiContainer.transform;
		
		PlayerPrefs.SetInt("Chancer",0);
	}

	private void ShowRate()
	{
		ShowOldRate();
	}

	private void setGUIColor(Color c)
	{
		// Reading .material gives each renderer its own material instance, so the tint changes
		// only these meshes.
		MeshRenderer[] meshes = guiElements_parent.GetComponentsInChildren<MeshRenderer>();
		
		foreach(MeshRenderer m in meshes)
		{
			m.material.color = c;
		}
	}
	
	private void setRendererQUEUE(int queue)
	{
		// Either object may be absent; each is changed only if it is found by name.
		GameObject go_canvascs = GameObject.Find("CanvasCoordSystem");
		
		GameObject go_drawingzone = GameObject.Find("<DrawingZone>");
		
		if (go_canvascs)
		{
			MeshRenderer[] meshes = go_canvascs.GetComponentsInChildren<MeshRenderer>();
			
			foreach (MeshRenderer mesh in meshes)
			{
				mesh.material.renderQueue = queue;
			}
		}
		
		if (go_drawingzone)
		{
			go_drawingzone.GetComponent<MeshRenderer>().material.renderQueue = queue;
		}
	}
	
	private void home_now()
	{
		// Runs once until its delayed callback. It disables the scenario player, plays the home
		// sound, resets the draw stage and fades out. After 0.75 s it unloads unused assets and
		// loads build scene 2.
		if (__unlock_home)
		{
			__unlock_home = false;
			
			ScenarioPlayer sp = ScenROOT.GetComponentInChildren<ScenarioPlayer>(false);
			if (sp) sp.enabled = false;
			
			ScenarioUtils.PlaySound(Sound_Home);
			
			ScenarioStages.Stage_Draw.OnLevelWasLoaded();
			
			setGUIColor(Color.white);
			
			Fading.instance.BeginFade(1);
			
			// The third finished drawing resets the counter and has the main voice play after the
			// reload.
			if (PlayerPrefs.GetInt("CountPers",0) == 3)
			{
				PlayerPrefs.SetInt("CountPers",0);
				
				MonoSingleton<MainVoiceController>.Instance.PlayAfterSceneReload();
			}
			
			
			StartCoroutine(MgCoroutineHelper.WaitThenCallback(
				0.75f,
				() =>
				{
					Resources.UnloadUnusedAssets();
					__unlock_home = true;
					
					UnityEngine.SceneManagement.SceneManager.LoadScene(2);
				}
				));
		}
	}

	//for Color choosing

	private int random_color_id = -1;
	/// <summary>
	/// Pool index of the color the swirl currently shows, -1 when none; random_color_id keeps the
	/// last pick even after unselecting.
	/// </summary>
	private int random_color_id_active = -1;
	/// <summary>
	/// Marks pool entries already picked in the current cycle; created on the first pick with the
	/// pool's size.
	/// </summary>
	private bool[] random_color_used;

	//Event listener
	void OnDestroy()
	{
		// Each listener is removed only while its event name is still in the table.
		if (Messenger.eventTable.ContainsKey("Esc_Button_Home")) Messenger.RemoveListener("Esc_Button_Home",new Callback(homeButton));
		if (Messenger.eventTable.ContainsKey("Rate_App_Close")) Messenger.RemoveListener("Rate_App_Close",new Callback(home_now));
		if (Messenger.eventTable.ContainsKey("mg_pgSuccess")) Messenger.RemoveListener("mg_pgSuccess",new Callback(home_now));
	}
	

	private int eraser_select_counter = 0; //reset immediately if any other color is clicked, otherwise counted up

	/// <summary>
	/// Each frame runs in this order: a pending random-color request, the screenshot widget, the
	/// random emitter and the arrows. Then it handles a click on the widget under the mouse, picks
	/// or drops the random color, and eases the color sizes.
	/// </summary>
	private void Update()
	{
		ContourAnalyzisSettings analysis_settings = MonoBehaviourSingleton<ContourAnalyzisSettings>.Instance;

		//for random colors

		if (trigger_random_color_allowed > 0 && Time.renderedFrameCount > trigger_random_color_allowed) {
			// Runs the delayed request once: reselects the last non-eraser color and spins the
			// swirl again if that color is the random selector.
			trigger_random_color_allowed = -1;
			SelectColor(last_selected_noneraser);
			
			if(random_selector_is_active) {
				random_color_swirl.TriggerReaction();
			}
		}

		if(ScenarioStages.Stage_Draw.trigger_random_color)
		{			
			// Delays the request by two rendered frames; with the count at 100 it runs once the
			// count passes 102.
			trigger_random_color_allowed = Time.renderedFrameCount + 2;
			ScenarioStages.Stage_Draw.trigger_random_color = false;
		}


		//end random colors

		//for insta
		if(screenshot_widget != null) { 
			//enable turning a screenshot drawing after screenshotting finished.
			if(screenshot_widget.CollisionMode == SpriteGUIWidget.CollisionModes.None && 
			   Screenshotter.ScreenshotEncodingState == Screenshotter.EncodingState.None) SetScreenshotActive(true);   //Update the state of the screenshot drawing.
			
		}
		//end insta
		
		
		
		if(random_emitter != null) {
			// Particles play only while the swirl is spinning.
			if(random_color_swirl.IsReacting) {
				if(!random_emitter.isPlaying) random_emitter.Play();

			} else {
				if(random_emitter.isPlaying) random_emitter.Stop();
			}
		}	
		
		
		bool isTransitionary = ScenarioStages.Stage_Draw.IsTransitionaryState;
		bool prevEnabled = ScenarioStages.Stage_Draw.PrevIsPossible;
		bool nextEnabled = ScenarioStages.Stage_Draw.NextIsPossible;
		
		// Arrows are disabled during a stage transition even when the stage allows moving, and
		// their wobbles are locked to match.
		prevEnabled = prevEnabled && !isTransitionary;
		nextEnabled = nextEnabled && !isTransitionary;
		
		SetArrowState(ArrowPrev, ArrowPrevOff, prevEnabled);
		SetArrowState(ArrowNext, ArrowNextOff, nextEnabled);
		if (WobblePrev!=null) WobblePrev.Locked = !prevEnabled;
		if (WobbleNext!=null) WobbleNext.Locked = !nextEnabled;
		
		MouseEmulator mouse = MonoBehaviourSingleton<MouseEmulator>.Instance;
		SpriteGUIWidget widget = SpriteGUIController.Instance.WidgetUnderMouse;
		
		if (widget!=null && mouse.GetButtonDown(0))
		{
			string widget_name = widget.name;
			
			// For a name like 'a:color=255,0,0' this leaves metaInfo 'color' and color_spec
			// '255,0,0'; a name without ':' gives an empty metaInfo, which matches no case.
			string metaInfo = SplitStr(ref widget_name, ":");
			string color_spec = SplitStr(ref metaInfo, "=");
			
			WidgetWobbleReaction wobble = widget.GetComponent<WidgetWobbleReaction>();
			
			if (metaInfo != null)
			{
				switch (metaInfo)
				{
				case "color":
					if (analysis_settings != null)
					{
						SelectColor(wobble);
					}
					break;
					
				case "home":
					{
						homeButton ();
						
						break;
					}

				case "cheat":
					{
						// Auto-wins every enabled, living contour and zeroes the fade and accept
						// delays.
						if (analysis_settings != null)
						{
							foreach (ContourDrawable contour in SceneObjects.Components<ContourDrawable>())
							{
								if (!contour.enabled) continue;
								if (!contour.IsLiving) continue;
								
								contour.AutoWin();
							}
							
							analysis_settings.ZoneFadeDuration = 0.0f;
							analysis_settings.DelayBeforeAccept = 0.0f;
						}
						
						break;
					}
					
				case "prev":
					{
						// Needs an enabled arrow and an elapsed refractory time; the arrow fade
						// duration is set before stepping back.
						if (prevEnabled && Time.time > ArrowRefractoryTime_Next)
						{
							ScenarioUtils.PlaySound(Sound_PrevNext);
							
							ArrowRefractoryTime_Next = Time.time + ArrowRefractoryTime;
							
							
							analysis_settings.ZoneFadeDuration = analysis_settings.ZoneFadeDurationArrow;
							
							ScenarioStages.Stage_Draw.PrevSequence();
						}
						
						break;
					}
					
				case "next":
					{
						// Same gate and fade setting as 'prev', stepping forward.
						if (nextEnabled && Time.time > ArrowRefractoryTime_Next)
						{
							ScenarioUtils.PlaySound(Sound_PrevNext);
							
							ArrowRefractoryTime_Next = Time.time + ArrowRefractoryTime;
							
							
							analysis_settings.ZoneFadeDuration = analysis_settings.ZoneFadeDurationArrow;
							
							ScenarioStages.Stage_Draw.NextSequence();
						}
						
						break;
					}
					
				case "drawing":
					{
						// Fades out, plays the replay sound and sets ChooseScriptMini.TapDrawing;
						// the guard blocks this and 'dancing' for 2 seconds.
						if (__unlock_mode)
						{
							__unlock_mode = false;
							
							Fading.instance.BeginFade(1);
							
							StartCoroutine(MgCoroutineHelper.WaitThenCallback(2, () =>
                              {
                                __unlock_mode = true;
                              }
							));
							ScenarioUtils.PlaySound(Sound_Replay);
							
							ChooseScriptMini.TapDrawing = true;
						}
						
						break;
					}

				case "dancing":
					{
						// As 'drawing', but sets TapDancing.
						if (__unlock_mode)
						{
							__unlock_mode = false;
							
							Fading.instance.BeginFade(1);
							
							StartCoroutine(MgCoroutineHelper.WaitThenCallback(2, () =>
                              {
                                __unlock_mode = true;
                              }
							));
							ScenarioUtils.PlaySound(Sound_Replay);
							
							ChooseScriptMini.TapDancing = true;
						}
						
						break;
					}

				case "arrow":
					{
						// Only plays the home sound, at most once per 2 seconds, and shares its
						// guard with home_now.
						if (__unlock_home)
						{
							__unlock_home = false;
							
							StartCoroutine(MgCoroutineHelper.WaitThenCallback(2,  () =>
                              {
                                __unlock_home = true;
                              }
							));
							ScenarioUtils.PlaySound(Sound_Home);
						}
						
						break;
					}
				}
			}
		}
		
		if (analysis_settings != null)
		{
			if(random_color_swirl != null) {
				// ReactionEnded holds only in the frame the spin finishes, so each spin gives one
				// new pick; while the swirl spins, the shown pick is dropped.
				if(random_color_swirl.ReactionEnded) {
					SelectRandomColor();
				} else if(random_color_swirl.IsReacting) { 
					UnselectRandomColor();
				}
			} else {
				UnselectRandomColor();
			}


			// Capping the frame time keeps a long hitch from jumping the ease.
			float dt = Mathf.Min(Time.deltaTime, Time.maximumDeltaTime);

			// Pool entry that also grows: the shown random pick while the swirl is active, entry 0
			// when nothing is selected, and none for any other color.
			int color_wobble_index = random_color_id_active;
			if(color_wobble_active == null) color_wobble_index = 0;
			else if(!color_wobble_active.name.EndsWith("random")) color_wobble_index = -1;

			foreach(WidgetWobbleReaction color_wobble in color_wobbles) {
				bool is_active = color_wobble == color_wobble_active;

				is_active |= color_wobble_index >= 0 && color_wobble.gameObject == random_colors[color_wobble_index];

				float size = is_active ? ColorSizeSelected : 1;
				float t = Mathf.Clamp01(ColorSizeRate * dt);

				// Example: rate 12 at 1/60 s gives t 0.2, so each frame closes a fifth of the gap
				// to 1.3 or 1.
				color_wobble.ExtraScale = Vector2.Lerp(color_wobble.ExtraScale, Vector2.one * size, t);
			}
		}
	}

	/// <summary>
	/// True only when the selected color widget is the random swirl itself.
	/// </summary>
	private bool random_selector_is_active {
		get {
			if(color_wobble_active == null) return false;
			return color_wobble_active.gameObject == random_color_swirl.gameObject;
		}
	}

	/// <summary>
	/// Always clears the active pick; pool children are hidden only if one is shown and they are
	/// not the shared wobbles.
	/// </summary>
	private void UnselectRandomColor()
	{
		random_color_id_active = -1;

		if(random_color_id < 0) return;
		if(!random_color_visible) return;

		if(!use_wobbles_as_random_colors) {
			for(int i = 0; i < random_colors.Count; i++) { 
				random_colors[i].SetActive(false);
			}
		}

		random_color_visible = false;
	}

	/// <summary>
	/// Picks at random among entries unused this cycle. When all are used, the cycle restarts with
	/// the previous pick marked, so the same color never comes twice in a row.
	/// </summary>
	private void SelectRandomColor()
	{
		if(random_colors.Count == 0) return;
		if(!random_selector_is_active) return;

		UnselectRandomColor();

		int n_colors = random_colors.Count;

		if(random_color_used == null) random_color_used = new bool[n_colors];

		int n_used = 0;
		for(int i = 0; i < n_colors; i++) {
			if(random_color_used[i]) n_used++;
		}

		if(n_used == n_colors) {
			for(int i = 0; i < n_colors; i++) {
				random_color_used[i] = false;
			}

			random_color_used[random_color_id] = true; //no same color again
			n_used = 1;
		}

		int n_unused = n_colors - n_used;


		int random_color = 0;
		// Example: used flags [T,F,T,F] and pick 1 skip index 0, count down at index 1, skip index
		// 2 and land on index 3.
		int pick = UnityEngine.Random.Range(0, n_unused);
		for(int i = 0; i < n_colors; i++) {
			if(random_color_used[i]) continue;
			if(pick == 0) {
				random_color = i;
				break;
			}
			pick--;
		}

		random_color_used[random_color] = true;


		random_colors[random_color].SetActive(true);
		random_color_visible = true;
		random_color_id = random_color;
		random_color_id_active = random_color;


		// Applies the picked entry's name as the marker color.
		ParseColor(random_colors[random_color].name);

		// When the pool is the visible wobbles, the pick is also raised above all of them.
		if(use_wobbles_as_random_colors) {
			UpdateColorWobblesZOrder();
			SetColorWobbleZOrder(random_colors[random_color].transform, color_wobbles.Count + 1);
		}


		ScenarioUtils.PlaySound(Sound_RandomColor, 0.5f, 1, false, false);
	}

	private void SetColorWobbleZOrder(WidgetWobbleReaction color_wobble, int z)
	{
		SetColorWobbleZOrder(color_wobble.transform, z);
	}

	/// <summary>
	/// Z is stored negated, so a higher order number gives a more negative local z.
	/// </summary>
	private void SetColorWobbleZOrder(Transform tfm, int z) {
		Vector3 position = tfm.localPosition;
		position.z = -z;
		tfm.localPosition = position;
	}

	private void UpdateColorWobblesZOrder()
	{
		// Resets every color widget to its sorted order 1..Count, undoing any earlier raise.
		for(int i = 0; i < color_wobbles.Count; i++) {
			SetColorWobbleZOrder(color_wobbles[i], i + 1);
		}
	}

	/// <summary>
	/// Ignores null. Otherwise it raises the widget to Count+1 above the rest, makes it active and
	/// applies its color. Choosing anything but the random swirl drops the shown random pick.
	/// </summary>
	private void SelectColor(WidgetWobbleReaction color_wobble)
	{
		if(color_wobble == null) return;

		UpdateColorWobblesZOrder();
		SetColorWobbleZOrder(color_wobble, color_wobbles.Count + 1);

		color_wobble_active = color_wobble;
		ParseColor(color_wobble.name);

		if(!color_wobble.name.EndsWith("eraser")) {
			last_selected_noneraser = color_wobble;
		}

		if(!color_wobble.name.EndsWith("random")) {
			UnselectRandomColor();
		}
	}

	/// <summary>
	/// Reads the text after '=' in the part after the first ':'. 'random' only clears the eraser
	/// flag, 'eraser' sets it and counts repeats, and anything else is parsed as R,G,B with an
	/// optional A. Values are cast to byte, so 300 becomes 44.
	/// </summary>
	private void ParseColor(string name, bool play_sound = true)
	{
		ContourAnalyzisSettings analysis_settings = MonoBehaviourSingleton<ContourAnalyzisSettings>.Instance;
		
		if (analysis_settings == null) return;
		
		string metaInfo = SplitStr(ref name, ":");
		string color_spec = SplitStr(ref metaInfo, "=");

		if (color_spec=="random")
		{
			eraser_select_counter = 0;
			analysis_settings.MarkerIsEraser = false;
		}
		else if (color_spec=="eraser")
		{
			eraser_select_counter++;
			analysis_settings.MarkerIsEraser = true;

			if (play_sound) ScenarioUtils.PlaySound(Sound_Eraser);
		}
		else
		{
			eraser_select_counter = 0;
			
			string[] color_values = color_spec.Split(',');
			
			int R = int.Parse(color_values[0]);
			int G = int.Parse(color_values[1]);
			int B = int.Parse(color_values[2]);
			// Three values mean opaque; a fourth gives alpha, e.g. '255,255,255,0' is fully
			// transparent white.
			int A = (color_values.Length <= 3 ? 255 : int.Parse(color_values[3]));
			
			analysis_settings.MarkerColor = new Color32((byte)R, (byte)G, (byte)B, (byte)A);
			analysis_settings.MarkerIsEraser = false;

			if (play_sound) ScenarioUtils.PlaySound(Sound_Color);
		}
	}
	
	/// <summary>
	/// Splits text at the first sep: returns what follows and leaves what precedes in text. When
	/// sep is absent, it returns an empty string and leaves text unchanged.
	/// </summary>
	private string SplitStr(ref string text, string sep)
	{
		int sep_index = text.IndexOf(sep);
		
		if (sep_index < 0) return string.Empty;
		
		string result = text.Substring(sep_index + sep.Length);
		
		text = text.Substring(0, sep_index);
		
		return result;
	}
}

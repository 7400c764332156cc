/*
 * Handles the Escape key for the UI. While a view is open it closes it through that view's close
 * button, unless the open view is cross-promotion or parental gate. With no view open, it triggers
 * an active home button through "Esc_Button_Home", or else instantiates the exit view under
 * "UIContainer" and sets its mode bit. OnCloseUIView clears that bit again when the exit view
 * reports closing.
 */
using RENNOVIA.Services.CrossPromotion;
using UnityEngine;

public class UIViewRecognizer : MonoBehaviour
{
    public string pgUIViewName = "parentalGateUIView_L(Clone)";
    public GameObject exitView;
    public MageAppUIViewMode ExitViewMode;

    private AppState _appState;
    private bool _destroyingView;
    private GameObject _uiContainer;    
    private OpenUIView _exitView;
    private float _timeClose;
    
    /// <summary>
    /// The close button is found by exact type, so subclasses of CloseUIView are skipped, and its
    /// DoTouch is called through Invoke.
    /// </summary>
    private void CloseView()
    {
        _destroyingView = false;
        // uiViewMode is a set of bit flags; for example, CrossPromotionView combined with any
        // other view still matches here and the key is ignored.
        if ((_appState.uiViewMode & MageAppUIViewMode.CrossPromotionView) == MageAppUIViewMode.CrossPromotionView)
        {
            return;
        }

        if ((_appState.uiViewMode & MageAppUIViewMode.ParentalGateView) == MageAppUIViewMode.ParentalGateView)
        {
            return;
        }
        _uiContainer = GameObject.Find("UIContainer");

        if (_uiContainer != null)
        {
            CloseUIView closeBtn = System.Array.Find(_uiContainer.GetComponentsInChildren<CloseUIView>(), c => c.GetType() == typeof(CloseUIView));

            // With a container but no close button, the method returns before the click sound and
            // without starting the one-second cooldown.
            if (closeBtn == null)
            {
                return;
            }
            closeBtn.Invoke("DoTouch", 0f);
        }

        MgAudioHelper.Click(1f, null);
        _destroyingView = true;
        _timeClose = Time.time;
    }

    private void OnBreakCloseUIView(MageAppUIViewMode mode)
    {
    }

    private void Awake()
    {
        Messenger.AddListener<MageAppUIViewMode>("MageAppUIViewEvent.CloseUIView", new Callback<MageAppUIViewMode>(OnCloseUIView));
        this._appState = GlobalSingletonBehaviour<AppState>.instance;        
        this._exitView = base.GetComponent<OpenUIView>();        
    }

    private void Update()
    {
        if (_destroyingView)
        {
            // After a close, Escape is ignored until the container reference is gone or one second
            // has passed.
            if (_uiContainer == null || Time.time - _timeClose > 1f)
            {
                _destroyingView = false;
                _uiContainer = null;
            }
        }
        else if (Input.GetKeyUp(KeyCode.Escape))
        {
            // An exit view already open blocks a second one.
            if (GameObject.Find("Exit(Clone)"))
            {
                return;
            }
            if (this._appState.uiViewMode != MageAppUIViewMode.None)
            {
                // A close is skipped while a button touch is in progress.
                if (ButtonWidget.countTouchInProcess <= 0)
                {
                    CloseView();
                }                
            }
            else
            {
                GameObject toHomeButton = GameObject.Find("01_button:home");
                if (toHomeButton != null && toHomeButton.activeInHierarchy)
                {
                    // "Esc_Button_Home" is broadcast only when it has a listener registered.
                    if (Messenger.eventTable.ContainsKey("Esc_Button_Home"))
                    {
                        Messenger.Broadcast("Esc_Button_Home");
                    }
                    return;
                }

                GameObject obj = Instantiate(exitView);
                // Setting this bit sends the next Escape down the close path instead of opening a
                // second exit view.
                GlobalSingletonBehaviour<AppState>.instance.uiViewMode |= ExitViewMode;
                obj.transform.parent = GameObject.Find("UIContainer").transform;
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localScale = Vector3.one;
            }            
        }
    }

    private void OnCloseUIView(MageAppUIViewMode mode)
    {
        if (mode != this.ExitViewMode)
        {
            return;
        }
        // Clearing with "&= ~" removes only the exit view's bit and keeps any other open modes.
        GlobalSingletonBehaviour<AppState>.instance.uiViewMode &= ~this.ExitViewMode;
    }

    private void OnDestroy()
    {        
        if (Messenger.eventTable.ContainsKey("MageAppUIViewEvent.CloseUIView"))
        {
            Messenger.RemoveListener<MageAppUIViewMode>("MageAppUIViewEvent.CloseUIView", new Callback<MageAppUIViewMode>(OnCloseUIView));
        }
        _appState = null;        
        _exitView = null;       
        _uiContainer = null;  
    }
}

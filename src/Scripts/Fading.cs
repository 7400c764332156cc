using UnityEngine;
using UnityEngine.SceneManagement;

// Script for fading screen transition
public class Fading : MonoBehaviour
{
	public Texture2D fadeOutTexture;   // Texture that will cover the screen
	public float fadeSpeed = 0.5f;     // Speed the texture will fade at

	public static Fading instance;

	private int _drawDepth = -1000;    // The texture's order during drawing
	private float _alpha = 1.0f;       // The texture's alpha value between 0 and 1
	private int _fadeDir = -1;         // Direction to fade
	private int _alphaFrame = -1;      // The frame the alpha last moved in

	// Awake for initializations
	void Awake()
	{
		// The first instance stays in the static. Later ones leave it unchanged.
		if (!instance) instance = this;

		// Assign thefadeOutTexture
		fadeOutTexture = Texture2D.whiteTexture;
	}

	// Draws the fader texture
	void OnGUI ()
	{
		// OnGUI can run several times per frame, so alpha moves only once per frame.
		if (_alphaFrame != Time.frameCount)
		{
			_alphaFrame = Time.frameCount;
			// At fadeSpeed 0.5 with direction -1, full cover clears in 2 seconds.
			_alpha += _fadeDir * fadeSpeed * Time.deltaTime;
			_alpha = Mathf.Clamp01(_alpha);
		}

		Color col = GUI.color;
		GUI.color = new Color(col.r, GUI.color.g, GUI.color.b, _alpha);
		GUI.depth = _drawDepth;
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), fadeOutTexture);
	}

	/// <summary>
	/// Returns the speed, not a duration. -1 moves alpha toward 0 and 1 toward full cover.
	/// </summary>
	public float BeginFade(int direction)
	{
		_fadeDir = direction;

		return(fadeSpeed);
	}

	void OnEnable()
	{
		SceneManager.sceneLoaded += OnSceneLoaded;
	}

	void OnDisable()
	{
		SceneManager.sceneLoaded -= OnSceneLoaded;
	}

	void OnSceneLoaded(Scene scene, LoadSceneMode mode)
	{
		BeginFade(-1);
	}
}

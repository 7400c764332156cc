/*
 * Music on/off toggle backed by one static AudioSource shared by all instances. The first Awake
 * instantiates the prefab at uriAudioObject and keeps it with DontDestroyOnLoad, and later
 * instances reuse that source. The mode (1 on, 0 off) is saved in PlayerPrefs under the clip's
 * name. Awake also copies the IsVoice preference into the scenario variable "[vol]" after 0.5 s.
 */
using System;
using FullInspector;
using UnityEngine;

public class CustomAudioModeBtn : MonoBehaviour
{
	[InspectorCategory("Action")] public string uriAudioObject;
	[InspectorCategory("Action")] [InspectorDivider] public Texture2D off;
	[InspectorCategory("Action")] public Texture2D on;
	[InspectorComment("Время в сек. через которое запускается музыка при первом старте сцены")]
	[InspectorCategory("Action")] public float delayStartAudio = 0.5f;
	[InspectorCategory("Action")] public float pauseTimeWait = 15.0f;
	
	private Renderer _widgetRenderer;
	private int _mode = 1;
	private const string _scnVoiceVolume = "[vol]";
	private static AudioSource _audio = null;
	private static bool isFirstRun = true;
	/// <summary>
	/// Static, so it holds the time of the last pause across instances. It is compared with
	/// pauseTimeWait when music resumes.
	/// </summary>
	private static DateTime _startTime = DateTime.Now;

	public int Mode
	{
		get { return _mode; }
	}

	public bool DependencyDoTouch()
	{
		DoLinckTouch();
		return true;
	}

	private bool PreparedAudio
	{
		get
		{
			if (_audio == null) return false;
			if (_audio.clip == null) return false;
			if (string.IsNullOrEmpty(_audio.clip.name)) return false;
			return true;
		}
	}

	private void DoLinckTouch()
	{
		// The mode flips between 0 and 1 even when no audio is prepared, but it is then neither
		// saved nor applied.
		_mode = (_mode + 1) % 2;
		if (!PreparedAudio) return;
		PlayerPrefs.SetInt(_audio.clip.name, _mode);
		PlayerPrefs.Save();
		if (_mode == 1)
		{
			// A pause longer than pauseTimeWait restarts the track. For example, after 20 s off
			// with the default of 15, the track is stopped and then played from the start. After
			// 10 s, Play resumes from the paused point.
			if (pauseTimeWait < (DateTime.Now - _startTime).TotalSeconds)
			{
				_audio.Stop();
			}
			_audio.Play();
		}
		else
		{
			_audio.Pause();
			_startTime = DateTime.Now;
		}
	}

	void SetValue(string nameVar, float varValue)
	{
		// Only existing variables are updated, and a missing key is ignored.
		// MiniGameRunner.SetValue, by contrast, adds the key.
		if (!ScenarioPlayer.global_vars.ContainsKey(nameVar)) return;
		ScenarioPlayer.global_vars[nameVar] = Convert.ToString(varValue);
	}

	private int GetValue(string NameVar)
	{
		if (!ScenarioPlayer.global_vars.ContainsKey(NameVar)) return 0;
		return Convert.ToInt32(ScenarioPlayer.global_vars[NameVar]);
	}

	private void Awake()
	{
		StartCoroutine(MgCoroutineHelper.WaitThenCallback(0.5f, () =>
			{
				if (PlayerPrefs.GetInt("IsVoice",1)==1)
				{
					SetValue(_scnVoiceVolume, 1.0f);
				}
				else
				{
					SetValue(_scnVoiceVolume, 0f);
				}
			}));

		if (_audio == null)
		{
			GameObject go = Resources.Load(uriAudioObject) as GameObject;
			if (go != null)
			{
				var instanceName = "_ralvalioAuto_" + go.name;
				go = (GameObject) Instantiate(go);
				go.name = instanceName;
				DontDestroyOnLoad(go);
				_audio = go.GetComponent<AudioSource>();
			}
		}
		if (!PreparedAudio) return;
			_mode = PlayerPrefs.GetInt(_audio.clip.name, 1);
			// isFirstRun is static, so autoplay happens only once per session. Later instances
			// just read the saved mode.
			if (isFirstRun)
			{
				_startTime = DateTime.Now;
				isFirstRun = false;
				if (_mode == 1)
				{
					// Delays above 0.01 s are waited out in a coroutine. Smaller ones play
					// immediately.
					if (delayStartAudio > 0.01f)
					StartCoroutine(
						MgCoroutineHelper.WaitThenCallback(delayStartAudio, delegate { _audio.Play(); }));
					else
						_audio.Play();
				}
			}
	}
}

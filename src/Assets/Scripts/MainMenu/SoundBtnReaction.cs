/*
 * Drives a slide toggle for music or voice whose knob sits at x = 131 or x = 245, and reports each
 * change to analytics. Start reads the current state (CustomAudioModeBtn.Mode for music,
 * PlayerPrefs "IsVoice" for voice) and places the knob at once. DoTouch flips the state and sets a
 * target, and Update then eases the knob there with SmoothDamp. Voice state is kept in three
 * places that DoTouch updates together: PlayerPrefs "IsVoice", MainVoiceController and the
 * scenario variable "[vol]".
 */
using FullInspector;
using RENNOVIA.Services.CrossPromotion;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

public class SoundBtnReaction : ButtonWidget
{
    public enum SoundMode
    {
        music,
        voice
    }

    [InspectorCategory("Action")]
    public SoundBtnReaction.SoundMode mode;
    [InspectorCategory("Action")]
    public GameObject button;
    private bool _isCanMove;
    private Vector2 _target;
    private float _smoothTime = 0.15f;
    private float _xVelocity = 0f;
    private CustomAudioModeBtn _audioModeButton;
    private const string _scnVoiceVolume = "[vol]";

    /// <summary>
    /// Unlike GetValue's callers might expect, this never creates "[vol]"; an unknown variable is
    /// left absent.
    /// </summary>
    private void SetValue(string nameVar, float varValue)
    {
        if (!ScenarioPlayer.global_vars.ContainsKey(nameVar))
        {
            return;
        }
        ScenarioPlayer.global_vars[nameVar] = Convert.ToString(varValue);
    }

    private int GetValue(string NameVar)
    {
        if (!ScenarioPlayer.global_vars.ContainsKey(NameVar))
        {
            return 0;
        }
        return Convert.ToInt32(ScenarioPlayer.global_vars[NameVar]);
    }

    protected override void DoTouch()
    {
        base.DoTouch();
        this._isCanMove = true;
        if (mode == SoundMode.music && _audioModeButton)
        {
            // The target comes from Mode as read before DependencyDoTouch: Mode 1, which Start
            // shows at 245, sends the knob to 131.
            if (_audioModeButton.Mode == 1)
            {
                this._target = new Vector2(131f, this.button.transform.localPosition.y);                
            }
            else
            {
                this._target = new Vector2(245f, this.button.transform.localPosition.y);
            }
            _audioModeButton.DependencyDoTouch();
        }
        if (mode == SoundMode.voice)
        {
            // The current state is read from "[vol]", not from PlayerPrefs; if "[vol]" is absent,
            // GetValue gives 0, so every tap takes the enabling branch.
            if (GetValue(_scnVoiceVolume) == 1)
            {
                PlayerPrefs.SetInt("IsVoice", 0);
                MainVoiceController.Instance.IsEnable(false);
                SetValue(_scnVoiceVolume, 0f);
                this._target = new Vector2(131f, this.button.transform.localPosition.y);    
            }
            else
            {
                MainVoiceController.Instance.IsEnable(true);
                PlayerPrefs.SetInt("IsVoice", 1);
                SetValue(_scnVoiceVolume, 1f);
                this._target = new Vector2(245f, this.button.transform.localPosition.y);
                
            }            
        }
        // The value is read after the toggle, so it reports the new music Mode or the new
        // "IsVoice" setting; -1 means neither source was available.
        int toSend = -1;
        if (mode == SoundMode.music && _audioModeButton)
        {
            toSend = this._audioModeButton.Mode;
        }
        else if (mode == SoundMode.voice)
        {
            toSend = PlayerPrefs.GetInt("IsVoice", -1);
        }

        Analytics.CustomEvent("SoundMenu", new Dictionary<string, object>
        {
            {this.mode.ToString(), toSend}
        });
    }

    private void Start()
    {
        // The "&& _audioModeButton" checks below use Unity's null test, so the music toggle does
        // nothing if the object has no CustomAudioModeBtn.
        this._audioModeButton = GameObject.Find("button_sing").GetComponent<CustomAudioModeBtn>();
        if (mode == SoundMode.music && _audioModeButton)
        {
            if (_audioModeButton.Mode == 1)
            {
                button.transform.localPosition = new Vector3(245, this.button.transform.localPosition.y, this.button.transform.localPosition.z);
            }
            else
            {
                button.transform.localPosition = new Vector3(131, this.button.transform.localPosition.y, this.button.transform.localPosition.z);
            }
        }

        if(mode == SoundMode.voice)
        {
            // A default of 1 means voice is on when no preference has been saved.
            if (PlayerPrefs.GetInt("IsVoice", 1) == 1)
            {
                SetValue(_scnVoiceVolume, 1f);                
                button.transform.localPosition = new Vector3(245, this.button.transform.localPosition.y, this.button.transform.localPosition.z);
            }
            else
            {                
                SetValue(_scnVoiceVolume, 0f);
                button.transform.localPosition = new Vector3(131, this.button.transform.localPosition.y, this.button.transform.localPosition.z);
                
            }
        }
        
    }

    private void Update()
    {
        if (!this._isCanMove)
        {
            return;
        }
        // SmoothDamp with a 0.15-second smooth time moves x toward the target and keeps its speed
        // in _xVelocity between frames.
        float x = Mathf.SmoothDamp(this.button.transform.localPosition.x, this._target.x, ref this._xVelocity, this._smoothTime);
        this.button.transform.localPosition = new Vector3(x, this.button.transform.localPosition.y, this.button.transform.localPosition.z);
        // The targets are whole numbers, so movement stops within 0.5 of the target; for example,
        // 244.6 rounds to 245 and the knob stays at 244.6.
        if (Math.Round(x) == this._target.x)
        {
            this._isCanMove = false;
        }        
    }
}

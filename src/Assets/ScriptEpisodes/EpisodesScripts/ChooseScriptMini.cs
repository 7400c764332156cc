/*
 * Pauses the running scenario while the player picks drawing or dancing, then resumes it. A
 * scenario sets the global variable "[choose]" to 1, and Update then disables the ScenarioPlayer
 * under "MainSceneObject", plays the "Choose" animation once and waits for the static TapDrawing
 * or TapDancing flag, which other code sets. On a tap it sends an analytics event, writes
 * "[toplay]" (1 for dancing, 0 for drawing), clears "[choose]" and starts Pause. Pause replays
 * "Choose" with a -1 argument, fades, and one second later clears both flags and re-enables the
 * player.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

public class ChooseScriptMini : MonoBehaviour
{
    public static bool TapDrawing;
    public static bool TapDancing;
    private const string VarToDance = "[toplay]";
    private const string VarChoose = "[choose]";

    GameObject Buttons;
    GameObject ScenROOT;

    float myTime;
    ScenarioPlayer scene_scenar;

    bool ButtonOff = true;

    /// <summary>
    /// A missing variable reads as 0; stored values are strings, so text that Convert.ToInt32
    /// cannot parse throws here.
    /// </summary>
    int GetValue(string  NameVar)
    {
        if (!ScenarioPlayer.global_vars.ContainsKey(NameVar))
            return 0;

        return System.Convert.ToInt32(ScenarioPlayer.global_vars[NameVar]);
    }

    void SetValue(string NameVar, int VarValue)
    {
        ScenarioPlayer.global_vars[NameVar] = System.Convert.ToString(VarValue);
    }

    /// <summary>
    /// Both flags and both variables are reset so that a choice left over from an earlier scene
    /// cannot trigger at once.
    /// </summary>
    void Start() {
        Buttons = GameObject.Find("AnimDrawGUI_New");
        ScenROOT = GameObject.Find("MainSceneObject");
        TapDrawing = false;
        TapDancing = false;
        SetValue(VarChoose, 0);
        SetValue(VarToDance, 0);
    }

    IEnumerator Pause()
    {        
        yield return new WaitForSeconds(0.5f);
        ScenarioUtils.PlayWithSound(Buttons, "Choose", -1f, false, WrapMode.Default, 1f, false, null);
        ButtonOff = true;
        yield return new WaitForSeconds(0.05f);
        Fading.instance.BeginFade(-1);
        if (TapDrawing)
        {
            // Wide 19:9 screens get the "EndDrawX" variant of the closing animation and every
            // other aspect ratio gets "EndDraw".
            if (MgCommonUtils.GetAspectRatio(Camera.main) == MageAppAspectRatio.Aspect19by9)
            {
                Beldero.Utils.Anim.PlayWithSound(Buttons, "EndDrawX", -1f, false, WrapMode.Default, 1f, null, true);
            }
            else
            {
                Beldero.Utils.Anim.PlayWithSound(Buttons, "EndDraw", -1f, false, WrapMode.Default, 1f, null, true);
            }            
        }
        // The flags stay set during this second, which is harmless because "[choose]" is already 0
        // and Update skips everything.
        this.StartCoroutine(MgCoroutineHelper.WaitThenCallback(1f, () =>
        {
            TapDancing = false;
            TapDrawing = false;

            ScenarioPlayer scene_scenar = ScenROOT.GetComponentInChildren <ScenarioPlayer>(false);
            scene_scenar.enabled = true;
        }));
    }

    void Update() {
        if (GetValue(VarChoose) == 1)
        {
            ScenarioPlayer scene_scenar = ScenROOT.GetComponentInChildren<ScenarioPlayer>(false);
            scene_scenar.enabled = false;
            // ButtonOff makes the "Choose" animation start only once per choice; Pause sets it
            // back to true.
            if (ButtonOff)
            {
                ScenarioUtils.PlayWithSound(Buttons, "Choose", 1f, false, WrapMode.Default, 1f, false, null);
                ButtonOff = false;
            }
            if (TapDrawing)
            {                
                Analytics.CustomEvent("GameMode", new Dictionary<string, object>
                {
                    {"Mode", "Drawing"}
                });

                SetValue(VarToDance, 0);
                // "[choose]" is cleared in the same frame so the next Update does not start a
                // second Pause.
                SetValue(VarChoose, 0);
                StartCoroutine(Pause());
            }
            // If both flags are set in one frame, both branches run: "[toplay]" ends as 1 and
            // Pause starts twice.
            if (TapDancing)
            {                
                Analytics.CustomEvent("GameMode", new Dictionary<string, object>
                {
                    {"Mode", "Dancing"}
                });

                SetValue(VarToDance, 1);
                SetValue(VarChoose, 0);
                StartCoroutine(Pause());
            }
        }
    }
}

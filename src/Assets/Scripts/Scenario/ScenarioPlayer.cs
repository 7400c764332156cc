using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Проигрыватель сценария объекта (его Animation). Включенный проигрыватель играет сценарий с начала,
/// в конце рассылает ScenarioStages.Stage_End.EventName. global_vars - переменные сценариев ("[vol]", ...).
/// </summary>
public class ScenarioPlayer : MonoBehaviour
{
    public static Dictionary<string, string> global_vars = new Dictionary<string, string>();

    public static bool GetBoolVar(string name, bool defValue = false, bool create = false)
    {
        string value;
        if (global_vars.TryGetValue(name, out value))
        {
            return value != "0";
        }
        if (create)
        {
            SetBoolVar(name, defValue);
        }
        return defValue;
    }

    public static void SetBoolVar(string name, bool value, bool create = true)
    {
        if (!create && !global_vars.ContainsKey(name))
        {
            return;
        }
        global_vars[name] = value ? "1" : "0";
    }

    private void OnEnable()
    {
        StartCoroutine(Play());
    }

    private void OnDisable()
    {
        StopAllCoroutines();
        Animation scenario = GetComponent<Animation>();
        if (scenario != null)
        {
            scenario.Stop();
        }
    }

    private IEnumerator Play()
    {
        Animation scenario = GetComponent<Animation>();
        if (scenario != null)
        {
            scenario.Play();
            while (scenario.isPlaying)
            {
                yield return null;
            }
        }
        Messenger.Broadcast(ScenarioStages.Stage_End.EventName);
    }
}

using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Проигрыватель сценария объекта (его Animation): шаги сценария - события клипов, они вызывают методы-шаги ниже.
/// Первое включение играет сценарий с начала, выключение ставит его на паузу, включение продолжает.
/// В конце рассылает ScenarioStages.Stage_End.EventName; копия сценария в "sandBox" предмета галереи после этого удаляется.
/// global_vars - переменные сценариев ("[vol]", ...).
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

    private Animation _scenario;
    private string _clip;
    private bool _started;
    private bool _ended;
    private bool _held;

    private void OnEnable()
    {
        if (!_started)
        {
            _started = true;
            _scenario = GetComponent<Animation>();
            if (_scenario != null && _scenario.Play())
            {
                _clip = _scenario.clip.name;
            }
        }
        Pace();
    }

    private void OnDisable()
    {
        Pace();
    }

    private void Update()
    {
        if (_ended || _held || _clip != null && _scenario.isPlaying)
        {
            return;
        }
        _ended = true;
        Messenger.Broadcast(ScenarioStages.Stage_End.EventName);
        if (transform.parent != null && transform.parent.name == "sandBox")
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Клип сценария идет, пока проигрыватель включен и этап его не держит.
    /// </summary>
    private void Pace()
    {
        if (_clip != null)
        {
            _scenario[_clip].speed = isActiveAndEnabled && !_held ? 1f : 0f;
        }
    }

    /// <summary>
    /// Шаг "[имя]=значение": объявляет или задает переменную сценария.
    /// </summary>
    public void SetVar(string assignment)
    {
        int eq = assignment.IndexOf('=');
        global_vars[assignment.Substring(0, eq)] = assignment.Substring(eq + 1);
    }

    /// <summary>
    /// Шаг-точка: рассылает "scenariopoint" с ее именем (AnalyticTimeHolder).
    /// </summary>
    public void Point(string name)
    {
        Messenger.Broadcast<string>("scenariopoint", name);
    }

    /// <summary>
    /// Шаг "[имя]=значение:клип": если у переменной это значение, сценарий продолжается клипом.
    /// </summary>
    public void PlayIf(string condition)
    {
        int eq = condition.IndexOf('=');
        int colon = condition.LastIndexOf(':');
        string value;
        if (global_vars.TryGetValue(condition.Substring(0, eq), out value) && value == condition.Substring(eq + 1, colon - eq - 1))
        {
            string clip = condition.Substring(colon + 1);
            if (_scenario.Play(clip))
            {
                _clip = clip;
                Pace();
            }
        }
    }

    /// <summary>
    /// Шаг раскрашивания: сценарий стоит, пока идет этап Stage_Draw.
    /// </summary>
    public void Draw()
    {
        StartCoroutine(Hold(ScenarioStages.Stage_Draw.Run()));
    }

    private IEnumerator Hold(IEnumerator stage)
    {
        _held = true;
        Pace();
        yield return stage;
        _held = false;
        Pace();
    }
}

using UnityEngine;

/// <summary>
/// Затемнение экрана: черная текстура поверх всего (OnGUI), непрозрачность меняется за заданное время.
/// Живет между загрузками сцен.
/// </summary>
public class MgScreenFaderController : GlobalSingletonBehaviour<MgScreenFaderController>
{
    private const int drawDepth = -1000;

    private float _alpha = 0f;
    private float _targetAlpha = 0f;
    private float _speed = 0f;

    /// <summary>
    /// Затемнение (OutContinued) или проявление (In) экрана за time секунд.
    /// </summary>
    public static void Run(MageAppFadingMode mode, float time)
    {
        instance._targetAlpha = mode == MageAppFadingMode.In ? 0f : 1f;
        instance._speed = 1f / time;
    }

    private void Update()
    {
        float step = _speed * Time.deltaTime;
        _alpha += Mathf.Clamp(_targetAlpha - _alpha, -step, step);
    }

    private void OnGUI()
    {
        GUI.color = new Color(0f, 0f, 0f, _alpha);
        GUI.depth = drawDepth;
        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), Texture2D.whiteTexture);
    }
}

/*
 * Adds the effect defaults group to AppSettings. The effect field carries one FadingParams for
 * screen fading and two BackScreenParams, one for the parental-gate dimming background and one for
 * the cross-promotion banner dimming background.
 */
using FullInspector;
using Mage;
using Mage.Effects;
using UnityEngine;

public partial class AppSettings
{

    #region EC - Effects Components
    /// <summary>
    /// Параметры эффектов.
    /// </summary>
    [InspectorOrder(30.1), ShowInInspector]
    [InspectorMargin(20), InspectorHeader("Параметры Effects: fading")]
    [InspectorCategory("UI")]
    public EffectSettings effect;

    /// <summary>
    /// Obsolete alias that returns the same EffectSettings instance as effect, so either name reads
    /// identical data.
    /// </summary>
    [InspectorHidePrimary]
    [System.ObsoleteAttribute("use field: effect")]
    public EffectSettings Effect
    {
        get { return effect; }
    }

    [System.Serializable]
    public class EffectSettings
    {
        [InspectorTooltip("Параметры по умолчанию для ScreenFading")]
        public FadingParams fading;

        [InspectorTooltip("Параметры по умолчанию для фона затемнения Parental Gate")]
        public BackScreenParams parentalGateBackScreen;

        [InspectorTooltip("Параметры по умолчанию для фона затемнения банера Cross Promotion")]
        public BackScreenParams crossPromoBannerBackScreen;
    }
    #endregion
}

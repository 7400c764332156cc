/*
 * Scales a legacy ParticleEmitter's min and max particle size once, using parameters keyed by the
 * app's current aspect ratio, and can optionally shift its position. Start and OnEnable both call
 * DoScale, but _doResize makes the work happen only once per component.
 */
using ralvalio.ARSDK;
using UnityEngine;
using System.Collections.Generic;
using FullInspector;

[RequireComponent(typeof(ParticleEmitter))]
public class ParticelResize : BaseBehavior {
	[System.Serializable]
	public struct ResizeParams{
		public float scaleSize;
		public bool isFullParam;
		public float scaleEllipsoid;
		public Vector3 offsetPosition;
		public Vector3 scalePosition;
	}
	
	private ParticleEmitter _pe;
	private bool _doResize;

	[InspectorComment ("умножать на scale только для  dpi > threshold")]
	public float threshold_dpi = 250;
	
	public Dictionary<MageAppAspectRatio,ResizeParams> resizeParam = new Dictionary<MageAppAspectRatio, ResizeParams>();

	void DoScale()
	{
		if (_doResize)
		{
			return;
		}
		
		// On low-density screens, for example 200 dpi against the default 250, nothing is scaled.
		// The flag is set so the check never repeats.
		if (Screen.dpi<threshold_dpi)
		{
			_doResize = true;
			return;
		}
		if (_pe == null)
		{
			_pe = GetComponent<ParticleEmitter>();
		}
		// If no emitter is found, the flag stays false, so a later OnEnable tries again.
		if (_pe)
		{
			MageAppAspectRatio aspect = GlobalSingletonBehaviour<AppState>.instance.aspect;
			// An aspect ratio without an entry still sets the flag below, leaving the sizes
			// unchanged for good.
			if ( resizeParam.ContainsKey(aspect) )
			{
				ResizeParams paramResize = resizeParam[aspect];
				_pe.minSize*=paramResize.scaleSize;
				_pe.maxSize*=paramResize.scaleSize;
				if (paramResize.isFullParam)
				{
					transform.localPosition += paramResize.offsetPosition;
				}
			}
			_doResize = true;
		}
	}

	void Start () {
		DoScale();
	}

	void OnEnable()
	{
		DoScale();
	}
}

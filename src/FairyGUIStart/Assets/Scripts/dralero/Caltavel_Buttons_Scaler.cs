using UnityEngine;

public class Caltavel_Buttons_Scaler : MonoBehaviour {
	public float inchFrom = 8; //размер экрана в дюймах с которого используется 100% множитель
	public float inchTo = 4; // размер экрана в дюймах при котором увеличение повышается до потолка
	public float multiplier = 1.5f;
	
	private void Awake() {
		float sz = SysUtilsProxy.screenSize;
		sz = Mathf.Clamp(sz, Mathf.Min( inchTo, inchFrom), Mathf.Max(inchFrom, inchTo) );
		float k= 1+ (inchFrom - sz) * (multiplier - 1) / (inchFrom - inchTo);	
		transform.localScale *= k;
	}
}

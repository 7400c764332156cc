/*
 * Shows v0 when the PlayerPrefs int ZeroRateAppMenu is 1 and v1 otherwise, including when the key
 * is absent, and picks green or purple at even odds.
 */
using UnityEngine;

public class Choose_Rate_Bkg : MonoBehaviour {
	public GameObject v0;	//оригинальный гугл
	public GameObject v1;	//мой

	public GameObject green;	//зеленый гугла
	public GameObject purple; 	//золот как пушкин!
	
	private void Awake () {
		bool showOriginal = PlayerPrefs.GetInt("ZeroRateAppMenu") == 1 ;
		
		bool showGreen = Random.value > .5f;
		
		
		v0.SetActive(showOriginal);
		v1.SetActive(!showOriginal);
		
		green.SetActive(showGreen);
		purple.SetActive(!showGreen);
	}
	
	
}

using UnityEngine;

public class Choose_Rate_Bkg : MonoBehaviour {
	public GameObject v0;	//оригинальный гугл
	public GameObject v1;	//мой

	public GameObject green;	//зеленый гугла
	public GameObject purple; 	//золот как пушкин!
	
	private void Awake () {
		bool choose = PlayerPrefs.GetInt("ZeroRateAppMenu") == 1 ;
		
		bool allAssets = Random.value > .5f;
		
		
		v0.SetActive(choose);
		v1.SetActive(!choose);
		
		green.SetActive(allAssets);
		purple.SetActive(!allAssets);
	}
	
	
}

/*
 * Sets the object's local scale once, at start, from the three inspector values.
 */
using UnityEngine;

public class Rendania_CrossScale : MonoBehaviour {

	public float localScaleX;
	public float localScaleY;
	public float localScaleZ;


	// Use this for initialization
	void Start () 
	{
		this.gameObject.transform.localScale = new Vector3(localScaleX,localScaleY,localScaleZ);
	}
}

using UnityEngine;

/// <summary>
/// Gives each renderer under animDrawGui a BoxCollider, mapped from the GUI camera's space into the
/// main camera's space.
/// </summary>
public class GuiBoxCollider_MT : MonoBehaviour {
	
	
	private Renderer[] rend;
	private BoxCollider[] colliders;
	
	
	public GameObject animDrawGui; // GameObject to get all Renderers components as GUI
	
	public Camera main;
	public Camera gui;

	private Vector3 mainCamPos;
	private Vector3 guiCamPos;
	
	private float mainCamSize;
	private float guiCamSize;
	
	void Start ()
	{
		rend = animDrawGui.GetComponentsInChildren<Renderer>();		//один игровой объект для всех рендереров
		
		colliders = new BoxCollider[rend.Length];
		
		for(int i = 0; i < rend.Length; i++)
		{
			colliders[i] = gameObject.AddComponent<BoxCollider>();
		}
			
		Refresh();
	}

	void Update ()
	{
		// The cameras can move or zoom, so the colliders are remapped every frame.
		Refresh ();
	}
	private void reRefresh (){
		foreach (BoxCollider item in gameObject.GetComponents<BoxCollider>()) {
			DestroyObject(item);
		}
		
		
		rend = animDrawGui.GetComponentsInChildren<Renderer>();
		
		colliders = new BoxCollider[rend.Length];
		
		for(int i = 0; i < rend.Length; i++)
		{
			colliders[i] = gameObject.AddComponent<BoxCollider>();
		}
		
		Refresh();
	}
	private void Refresh ()
	{
		mainCamPos = main.transform.position;	//эти данные придется обновлять постоянно,
		guiCamPos = gui.transform.position;	//при их стабильности, статические коллайдеры геймобжекты могли быть статичными без апдейта =_=
		
		mainCamSize = main.orthographicSize;
		guiCamSize = gui.orthographicSize;
		
		
		for(int i=0 ; i < rend.Length; i++)
		{
			if (rend[i] != null){
				// A renderer 2 units from a size-5 GUI camera lands 4 units from a size-10 main
				// camera.
				Vector3 c = (rend[i].bounds.center-guiCamPos)/guiCamSize*mainCamSize +mainCamPos;
				c.z = -1990f;		//чтобы лежали перед камерой
			
				colliders[i].center = c;
							
				Vector3 s = rend[i].bounds.size/guiCamSize*mainCamSize;
				s.z = 1f;		//толщина коллайдера
			
				colliders[i].size = s;
				colliders[i].enabled = rend[i].enabled && rend[i].gameObject.activeInHierarchy;
			}else{
				// A destroyed renderer makes every collider be rebuilt from the current children.
				reRefresh();
			}
			
		}
	}
}

using UnityEngine;

public class GuiBoxCollider_MT : MonoBehaviour {
	
	
	private Renderer[] rend;
	private BoxCollider[] BC;
	
	
	public GameObject animDrawGui; // GameObject to get all Renderers components as GUI
	
	public Camera main;
	public Camera gui;

	private Vector3 pm;
	private Vector3 pg;
	
	private float sm;
	private float sg;
	
	void Start ()
	{
		rend = animDrawGui.GetComponentsInChildren<Renderer>();		//один игровой объект для всех рендереров
		
		BC = new BoxCollider[rend.Length];
		
		for(int i = 0; i < rend.Length; i++)
		{
			BC[i] = gameObject.AddComponent<BoxCollider>();
		}
			
		Refresh();
	}

	void Update ()
	{
		Refresh ();
	}
	private void reRefresh (){
		foreach (BoxCollider item in gameObject.GetComponents<BoxCollider>()) {
			DestroyObject(item);
		}
		
		
		rend = animDrawGui.GetComponentsInChildren<Renderer>();
		
		BC = new BoxCollider[rend.Length];
		
		for(int i = 0; i < rend.Length; i++)
		{
			BC[i] = gameObject.AddComponent<BoxCollider>();
		}
		
		Refresh();
	}
	private void Refresh ()
	{
		pm = main.transform.position;	//эти данные придется обновлять постоянно,
		pg = gui.transform.position;	//при их стабильности, статические коллайдеры геймобжекты могли быть статичными без апдейта =_=
		
		sm = main.orthographicSize;
		sg = gui.orthographicSize;
		
		
		for(int i=0 ; i < rend.Length; i++)
		{
			if (rend[i] != null){
				Vector3 c = (rend[i].bounds.center-pg)/sg*sm +pm;
				c.z = -1990f;		//чтобы лежали перед камерой
			
				BC[i].center = c;
							
				Vector3 s = rend[i].bounds.size/sg*sm;
				s.z = 1f;		//толщина коллайдера
			
				BC[i].size = s;
				BC[i].enabled = rend[i].enabled && rend[i].gameObject.activeInHierarchy;
			}else{
				reRefresh();
			}
			
		}
	}
}

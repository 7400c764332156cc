/*
 * Each LateUpdate, while enable is set, fits a world rectangle into the part of the main camera's
 * view that four board objects, seen through GUICamera, leave uncovered. SelectParams picks the
 * rectangle and its position. CalcBoardSize measures how far each board reaches into the GUI view.
 * CalcCamSize then sets the main camera's orthographic size and shifts the camera so the rectangle
 * is centred in the free area. CameraToDancing animates the public rectangle and position in a
 * coroutine whose state sits in static fields shared by every instance.
 */
using UnityEngine;
using System.Collections;

[ExecuteInEditMode]
public class Caltavel_SuperCamera : MonoBehaviour {
	
	Camera mainCamera ;
	
	public Vector2 RectSize;
	public Vector3 CamPos;
	
	public Vector2 RectSize_small;
	public Vector3 CamPos_small;
	
	public Camera GUICamera;
	//доски, которые зажимают эту камеру
	
	public GameObject _UpBoard;
	public GameObject _DownBoard;
	public GameObject _RightBoard;
	public GameObject _LeftBoard;
	
	public bool enable ;
	
	private Vector2 UsedRectSize;		//размер сцены, который нужно отрисовывать
	private Vector3 UsedCamPos;
	
	private float aspectKey;			//соотношение сторон размера сцены под экран

	private float aspectCam;			//соотношение сторон стандартного экрана

	private float aspectCamBoard;


	private Vector2 CenterLuft;		//отклонения в результирующей камере из-за дырявого понтона

	private Vector2 BoardSum;


	/// <summary>
	/// Share of the GUI view's full height (UpBoard, DownBoard) or width (RightBoard, LeftBoard)
	/// that each board covers. It is 0 when the board is missing, empty or outside the view, and it
	/// can exceed 1 when a board reaches past the far edge.
	/// </summary>
	private float UpBoard;

	private float DownBoard;

	private float RightBoard;

	private float LeftBoard;
	
	//линии с углов камеры
	private Vector3 frameTopRight;
	private Vector3 frameBottomRight;
	private Vector3 frameBottomLeft;
	private Vector3 frameTopLeft;
	
	private Vector3 smallFrameTopRight;
	private Vector3 smallFrameBottomRight;
	private Vector3 smallFrameBottomLeft;
	private Vector3 smallFrameTopLeft;
	
	///-------------------------DANCING MODE-------------------------------
	
	static Vector2 startRect;
	static Vector2 endRect;
	static Vector2 endRect_small;
	
	static Vector3 startPos;
	static Vector3 endPos;
	static Vector3 endPos_small;
	
	static float t = 0f;
	static float T;
	

	void Start () {
		mainCamera = Camera.main;
	}

	void LateUpdate () {
		
		if (!enable) return;
		// Board values are zeroed every frame so that, when CalcBoardSize returns early for a
		// missing or inactive GUICamera, no coverage from an earlier frame is left over.
		ResetVars ();
		
		SelectParams ();
		
		
		CalcBoardSize ();
		// The camera goes back to UsedCamPos before CalcCamSize, because CalcCamSize subtracts the
		// board offset from the current position; without this reset the shift would add up frame
		// after frame.
		mainCamera.transform.position = UsedCamPos;
		CalcCamSize ();
		OnGUI ();
	}
	
	
	void SelectParams (){
		// The _small pair applies only when SysUtilsProxy.screenSize is above 5 and RectSize_small
		// is not zero.
		if (SysUtilsProxy.screenSize > 5f && RectSize_small != Vector2.zero){
			UsedRectSize = RectSize_small;
			UsedCamPos = CamPos_small;
		}else{
		
			UsedRectSize = RectSize;
			UsedCamPos = CamPos;
		}
		
		
	}
	
	void OnGUI (){
		Debug.DrawLine(frameTopRight, frameBottomRight, Color.red);
		Debug.DrawLine(frameBottomRight, frameBottomLeft, Color.red);
		Debug.DrawLine(frameBottomLeft, frameTopLeft, Color.red);
		Debug.DrawLine(frameTopLeft, frameTopRight, Color.red);
		
		
		Debug.DrawLine(smallFrameTopRight, smallFrameBottomRight, Color.blue);
		Debug.DrawLine(smallFrameBottomRight, smallFrameBottomLeft, Color.blue);
		Debug.DrawLine(smallFrameBottomLeft, smallFrameTopLeft, Color.blue);
		Debug.DrawLine(smallFrameTopLeft, smallFrameTopRight, Color.blue);
		
	}

	
	void ResetVars () {
		RightBoard = 0f;
		UpBoard = 0f;
		DownBoard = 0f;
		LeftBoard = 0f;
		
		CenterLuft = Vector2.zero;
		BoardSum = Vector2.zero;
	}
	
	
	void CalcBoardSize (){
		if (GUICamera == null || !GUICamera.gameObject.activeInHierarchy) {
			
			return;
		}
		Vector3 guiPos = GUICamera.transform.position;
		
		float aspect = GUICamera.aspect;
		float halfHeight = GUICamera.orthographicSize;
		float halfWidth = GUICamera.orthographicSize*aspect;
		
		Bounds bounds = new Bounds();
		
		if (_UpBoard!=null){
			bounds = getBounds(_UpBoard.transform);

			if (bounds.size == new Vector3(0, 0, 0) || bounds.min.y>guiPos.y+halfHeight){
				UpBoard = 0;
			}else{
				// Example: a GUI camera at y 0 with halfHeight 5 has its top edge at 5, so a board
				// whose lowest point is at 3 gives (5 - 3) / 5 / 2 = 0.2, hiding the top 20% of
				// the view.
				UpBoard = (guiPos.y+halfHeight - bounds.min.y)/halfHeight/2;	//1 экран = 2 и возможно выход за пределы экрана
			}
		}
		
		if (_DownBoard!=null) {
			bounds = getBounds(_DownBoard.transform);

			if (bounds.size == new Vector3(0, 0, 0) || bounds.max.y<guiPos.y-halfHeight){
				DownBoard = 0;
			}else{
				DownBoard = (bounds.max.y - guiPos.y+halfHeight)/halfHeight/2;
			}
		}
		
		if (_RightBoard!=null) {
			bounds = getBounds(_RightBoard.transform);

			if (bounds.size == new Vector3(0, 0, 0) || bounds.min.x>guiPos.x+halfWidth){
				RightBoard = 0;
			}else{
				RightBoard = (guiPos.x+halfWidth - bounds.min.x)/halfWidth/2;
			}
		}
		
		if (_LeftBoard!=null) {
			bounds = getBounds(_LeftBoard.transform);

			if (bounds.size == new Vector3(0, 0, 0) || bounds.max.x<guiPos.x-halfWidth){
				LeftBoard = 0;
			}else{
				LeftBoard = (bounds.max.x - guiPos.x + halfWidth)/halfWidth/2;
			}
		}
		
		// Example: UpBoard 0.2 and DownBoard 0 give CenterLuft.y = -0.1, so the free area's centre
		// lies 10% of the view height below the screen centre.
		CenterLuft = (Vector2.left*(RightBoard-LeftBoard)/2) + (Vector2.down*(UpBoard-DownBoard)/2);	//отклонение в пополнении понтонами
		BoardSum = Vector2.right*(RightBoard+LeftBoard) + Vector2.up*(UpBoard+DownBoard);			//насколько система заузилась по осям

		
	}
	
	
	void CalcCamSize (){
		if (UsedRectSize.x<=0 || UsedRectSize.y<=0){
			return;
		}
		aspectCam = mainCamera.aspect;
		aspectKey = UsedRectSize.x/UsedRectSize.y;
		
		if (BoardSum.x >= 0 && BoardSum.x <= 1 && BoardSum.y >= 0 && BoardSum.y <= 1){
			aspectCamBoard = aspectCam*(1-BoardSum.x)/(1-BoardSum.y);	//учитывает, если по одной из сторон нет понтонов
		}else{
			aspectCamBoard = aspectCam;
		}
		
			// A rectangle narrower than the free area is fitted by height, a wider one by width,
			// and dividing by 1 - BoardSum enlarges the view so the rectangle fills only the free
			// part. Example: a 10 x 10 rectangle with BoardSum.y 0.2 gives size 10 / 2 / 0.8 =
			// 6.25, a view 12.5 units tall whose free 80% is exactly 10.
			if (aspectKey < aspectCamBoard ){
				mainCamera.orthographicSize = UsedRectSize.y/2/(1-BoardSum.y);
			}else{
				mainCamera.orthographicSize = UsedRectSize.x/aspectCam/2/(1-BoardSum.x);
			}
		// In the same example, CenterLuft.y -0.1 with size 6.25 moves the camera up by 0.1 * 6.25
		// * 2 = 1.25, which puts the rectangle's centre in the middle of the free area.
		mainCamera.transform.position -= new Vector3(CenterLuft.x*mainCamera.orthographicSize*mainCamera.aspect, CenterLuft.y*mainCamera.orthographicSize, 0)*2;	//центральный луфт перенесен в координаты камеры и умножен для точного указания на пиксели
		
		
		frameTopRight = CamPos + (Vector3) RectSize/2;	// основная рамка 
		frameBottomRight = CamPos - Vector3.up*RectSize.y/2+Vector3.right*RectSize.x/2;
		frameBottomLeft = CamPos - (Vector3) RectSize/2;
		frameTopLeft = CamPos + Vector3.up*RectSize.y/2-Vector3.right*RectSize.x/2;
		
		smallFrameTopRight = CamPos_small + (Vector3) RectSize_small/2;		//малая рамка
		smallFrameBottomRight = CamPos_small - Vector3.up*RectSize_small.y/2+Vector3.right*RectSize_small.x/2;
		smallFrameBottomLeft = CamPos_small - (Vector3) RectSize_small/2;
		smallFrameTopLeft = CamPos_small + Vector3.up*RectSize_small.y/2-Vector3.right*RectSize_small.x/2;
		
	}
	
	/// <summary>
	/// Joins the world bounds of the active MeshRenderers on t and its children, skipping those
	/// whose size length is 0.1 or less. A zero-size Bounds stands for an empty result and is what
	/// comes back when no renderer qualifies; CalcBoardSize reads that as no board.
	/// </summary>
	public static Bounds getBounds (Transform t){
		MeshRenderer[] meshes = t.GetComponentsInChildren <MeshRenderer>();
		
		
		Bounds bounds = new Bounds(Vector3.zero, Vector3.zero);
		foreach (Renderer rend in meshes){
			
			if (rend.gameObject.activeInHierarchy){
				if (rend.bounds.size.magnitude>.1f){
					if (bounds != new Bounds(Vector3.zero, Vector3.zero)){
						bounds = add(bounds, rend.bounds);
					}else{
						bounds = rend.bounds;
					}
				}
			}
			
		}
		
		return bounds;
	}
	public static Bounds add (Bounds b1, Bounds b2){
		Vector3 min = new Vector3(Mathf.Min(b1.min.x, b2.min.x), Mathf.Min(b1.min.y, b2.min.y), Mathf.Min(b1.min.z, b2.min.z));
		Vector3 max = new Vector3(Mathf.Max(b1.max.x, b2.max.x), Mathf.Max(b1.max.y, b2.max.y), Mathf.Max(b1.max.z, b2.max.z));
		
		return new Bounds((max+min)/2, max-min);
	}
	
	
	
	
	
	
	
	
	public void CameraToDancing (Vector2 rect, Vector3 pos, Vector2 rect_small, Vector3 pos_small, float time){
		startRect = new Vector2(Camera.main.orthographicSize*Camera.main.aspect, Camera.main.orthographicSize) * 2;
		startPos = Camera.main.transform.position;
		
		t = 0f;
		
		endRect = rect;
		endPos = pos;
		
		endRect_small = rect_small;
		endPos_small = pos_small;
		
		T = time;
		
		StopAllCoroutines();
		StartCoroutine(CameraMove());
	}
	
	IEnumerator CameraMove (){

		yield return new WaitForEndOfFrame();
		
		// Each frame t grows by the scaled deltaTime, and Lerp clamps t/T to 1, so the last step
		// lands exactly on the targets. A time of 0 or less skips the loop, and the small pair
		// also starts from startRect and startPos.
		while (t < T) {
			t += Time.deltaTime;
			RectSize = Vector2.Lerp(startRect, endRect, t/T);
			CamPos = Vector3.Lerp(startPos, endPos, t/T);
			
			RectSize_small = Vector2.Lerp(startRect, endRect_small, t/T);
			CamPos_small = Vector3.Lerp(startPos, endPos_small, t/T);
			
			yield return new WaitForEndOfFrame();
		}
	}
	
	
	
	
	private void Awake () {
		
	}
	
}

/*
 * Screen and world helpers for the main camera: the visible stage rectangle, combined renderer
 * bounds, the pointer's world position and what lies under the pointer.
 */
using UnityEngine;

public class CustomScreen
{
    private static readonly Camera _cam = Camera.main;

    /// <summary>
    /// All values stay zero until CalcStageSize runs.
    /// </summary>
    public struct StageSize
    {
        public Vector2 RightTopBorder { get; private set; }
        public Vector2 LeftBottomBorder { get; private set; }

        public float Height { get; private set; }
        public float Width { get; private set; }

        /// <summary>
        /// Assumes an orthographic camera. With orthographicSize 5, aspect 16/9 and the camera at
        /// the origin: Height 10, Width about 17.78, RightTopBorder (8.89, 5), LeftBottomBorder
        /// (-8.89, -5).
        /// </summary>
        public void CalcStageSize()
        {
            Camera cam = Camera.main;
            Vector3 camPos = cam.transform.position;

            float halfHeight = cam.orthographicSize;
            float cameraRatio = cam.aspect;

            this.Height = halfHeight * 2;
            this.Width = halfHeight * cameraRatio * 2;

            this.RightTopBorder = new Vector2(camPos.x + halfHeight * cameraRatio, camPos.y + halfHeight);
            this.LeftBottomBorder = new Vector2(camPos.x - halfHeight * cameraRatio, camPos.y - halfHeight);
        }
    }

    public static Vector2 GetMousePos()
    {
        return Camera.main.ScreenToWorldPoint(Input.mousePosition);
    }

    /// <summary>
    /// Union of every renderer's bounds on t and its children; with no renderers, a zero-size box
    /// at t's position.
    /// </summary>
    public static Bounds GetBounds(Transform t)
    {
        Renderer[] renderers = t.GetComponentsInChildren<Renderer>();
        Bounds bounds = renderers.Length > 0 ? renderers[0].bounds : new Bounds(t.position, Vector3.zero);
        if (renderers.Length < 1) return bounds;
        foreach (var r in renderers) bounds = Add(bounds, r.bounds);
        return bounds;
    }

    static private Bounds Add(Bounds b1, Bounds b2)
    {
        Vector3 min = new Vector3(Mathf.Min(b1.min.x, b2.min.x), Mathf.Min(b1.min.y, b2.min.y), Mathf.Min(b1.min.z, b2.min.z));
        Vector3 max = new Vector3(Mathf.Max(b1.max.x, b2.max.x), Mathf.Max(b1.max.y, b2.max.y), Mathf.Max(b1.max.z, b2.max.z));
        // The centre is the midpoint and the size the span of the component-wise min and max
        // corners.
        return new Bounds((max + min) / 2, (max - min));
    }
    
    /// <summary>
    /// Nearest 3D collider hit by a ray from the main camera through the pointer, or null.
    /// </summary>
    public static Transform GetClickObj()
    {
        RaycastHit hit;
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
       
        if(Physics.Raycast(ray, out hit)){
            return hit.transform;
        }
       
        return null;
    }
   
    public static Transform GetClickObj2D()
    {
         Vector2 origin = Camera.main.ScreenToWorldPoint(Input.mousePosition);
         // A zero-length direction makes this a point test for 2D colliders at the pointer's world
         // position.
         RaycastHit2D hit = Physics2D.Raycast(origin, Vector2.zero);
         if (hit.collider != null)
         {
             return hit.transform;
         }
         return null;
    }
}

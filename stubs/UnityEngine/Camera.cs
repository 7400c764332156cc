// Stand-in for Unity's Camera (engine stand-in): an orthographic camera; screen <-> world through its transform, orthographicSize and aspect.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;

        public float aspect { get { return (float)Screen.width / Screen.height; } }

        // The first active, enabled camera tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (var cam in FindObjectsOfType<Camera>())
                {
                    if (cam.enabled && cam.gameObject.activeInHierarchy && cam.gameObject.CompareTag("MainCamera"))
                    {
                        return cam;
                    }
                }
                return null;
            }
        }

        // The camera being rendered; the stand-in renders nothing, so there is none.
        public static Camera current { get { return null; } }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfHeight = orthographicSize;
            float halfWidth = orthographicSize * aspect;
            return new Vector3(
                (local.x / halfWidth + 1f) * 0.5f * Screen.width,
                (local.y / halfHeight + 1f) * 0.5f * Screen.height,
                local.z);
        }

        // z of the screen point is the distance in front of the camera.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float halfHeight = orthographicSize;
            float halfWidth = orthographicSize * aspect;
            Vector3 local = new Vector3(
                (position.x / Screen.width * 2f - 1f) * halfWidth,
                (position.y / Screen.height * 2f - 1f) * halfHeight,
                position.z);
            return transform.position + transform.rotation * local;
        }

        // Starts on the near plane and runs along the camera's forward.
        public Ray ScreenPointToRay(Vector3 position)
        {
            position.z = nearClipPlane;
            return new Ray(ScreenToWorldPoint(position), transform.forward);
        }
    }
}

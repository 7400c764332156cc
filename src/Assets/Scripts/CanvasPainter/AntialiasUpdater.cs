using UnityEngine;

// Keeps the antialiasing width of a drawable's material (shown from a saved template) matched
// to the drawable's size on screen, which changes with the screen and the camera.
public class AntialiasUpdater : MonoBehaviour
{
    public ContourDrawable drawable;

    int screen_w, screen_h;
    float camera_size;

    void Update()
    {
        var cam = Camera.main;
        if (Screen.width == screen_w && Screen.height == screen_h && cam.orthographicSize == camera_size) return;
        screen_w = Screen.width;
        screen_h = Screen.height;
        camera_size = cam.orthographicSize;
        drawable.UpdateAA(GetComponent<Renderer>().sharedMaterial);
    }
}

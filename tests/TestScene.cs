using UnityEngine;

// What a scene would hold, made by the host: the main camera, flat quads with a renderer, and scenarios.
static class TestScene
{
    public static Camera MainCamera(float size = 5f, float z = -10f)
    {
        var cam = new GameObject("Main Camera").AddComponent<Camera>();
        // The tag is what Camera.main looks for.
        cam.tag = "MainCamera";
        cam.orthographicSize = size;
        cam.transform.position = new Vector3(0, 0, z);
        return cam;
    }

    public static MeshRenderer Quad(string name, Vector3 center, Vector2 size, Transform parent = null)
    {
        var go = new GameObject(name);
        var mesh = new Mesh();
        // Vertices are centred on the origin, so the position is the centre and the bounds match
        // the size at scale 1.
        mesh.vertices = new[] { new Vector3(-size.x / 2, -size.y / 2, 0), new Vector3(size.x / 2, -size.y / 2, 0), new Vector3(size.x / 2, size.y / 2, 0), new Vector3(-size.x / 2, size.y / 2, 0) };
        mesh.triangles = new[] { 0, 2, 1, 0, 3, 2 };
        go.AddComponent<MeshFilter>().sharedMesh = mesh;
        go.transform.SetParent(parent);
        // The position is set after parenting and in world space, so the centre is in world
        // coordinates under any parent.
        go.transform.position = center;
        return go.AddComponent<MeshRenderer>();
    }

    // A clip whose events are scenario steps: (time, ScenarioPlayer's step, its parameter).
    public static AnimationClip Clip(string name, float length, params (float time, string step, string parameter)[] steps)
    {
        var clip = new AnimationClip { name = name, length = length };
        // Each event calls the named step on the object's components at its time, with the
        // parameter as its string.
        foreach (var (time, step, parameter) in steps) clip.AddEvent(new AnimationEvent { time = time, functionName = step, stringParameter = parameter });
        return clip;
    }

    // A scenario on the object: its Animation plays the first clip; the others are there for the steps to go on with.
    public static ScenarioPlayer Scenario(GameObject go, AnimationClip main, params AnimationClip[] others)
    {
        var scenario = go.AddComponent<Animation>();
        scenario.clip = main;
        foreach (var clip in others) scenario.AddClip(clip, clip.name);
        // The player is added after the Animation and its clips, so they are in place when it
        // wakes.
        return go.AddComponent<ScenarioPlayer>();
    }
}

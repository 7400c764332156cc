// The host's part for the colouring page: the page's scene made in code (blank art) with its scenario, a colour clicked and a stroke drawn through the engine stand-in, and what the scripts computed.
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Beldero.Utils;
using UnityEngine;

Engine.Reset();

var camera = new GameObject("Main Camera").AddComponent<Camera>();
camera.tag = "MainCamera";
camera.transform.position = new Vector3(0, 0, -10);

var settings = new GameObject("Settings").AddComponent<ContourAnalyzisSettings>();
settings.DrawingZoneMaterial = new Material(Shader.Find("Painter/DrawingZone"));
settings.FillingAndDrawingMaterial = new Material(Shader.Find("Painter/FillingAndDrawing"));

// the scenario's parent, there before the GUI wakes, as the scene holds them
var scene = new GameObject("MainSceneObject");

// the palette: a sprite GUI of colour widgets below the page
var gui = new GameObject("GUI").AddComponent<SpriteGUIController>();
string[] palette = { "01_button:color=255,0,0", "02_button:color=0,128,255", "03_button:color=eraser" };
for (int i = 0; i < palette.Length; i++)
{
    var widget = Quad(palette[i], new Vector3(i * 2 - 2, -4, 0), Vector2.one, gui.transform);
    widget.AddComponent<SpriteGUIWidget>();
    widget.AddComponent<WidgetWobbleReaction>();
}
gui.gameObject.AddComponent<GUI_Reactions_New>();

// the page: a 4x4 drawable whose template (a blank 8x8 mask, one reference point per texel) is all to be coloured
var page = Quad("page", Vector3.zero, new Vector2(4, 4), null).AddComponent<ContourDrawable>();
page.GetComponent<MeshFilter>().sharedMesh.uv = new[] { Vector2.zero, Vector2.right, Vector2.one, Vector2.up };
var mask = new Texture2D(8, 8);
mask.SetPixels32(Enumerable.Repeat(new Color32(255, 255, 0, 0), 64).ToArray());
var metadata = new ContourDerivativeInfo.ContourMetadata { RefMap = new Pixmap<int>(8, 8), TotalCount = 64, TotalWeight = 64, AverageRadius = 0.1f };
for (int i = 0; i < 64; i++)
{
    metadata.RefMap.pixels[i] = i;
    metadata.Points.Add(new Vector2(i % 8 + 0.5f, i / 8 + 0.5f));
}
page.deriv_info = new ContourDerivativeInfo { SrcPath = "page1", DstMat = new Material(Shader.Find("Template")) { mainTexture = mask }, Metadata = metadata };

// the page's scenario: its clip's one step starts the drawing stage
var scenario = new GameObject("scenario").AddComponent<Animation>();
scenario.transform.SetParent(scene.transform);
scenario.clip = new AnimationClip { name = "page", length = 1 };
scenario.clip.AddEvent(new AnimationEvent { time = 0, functionName = "Draw" });
scenario.gameObject.AddComponent<ScenarioPlayer>();

Engine.RunFor(1); // the scenario starts drawing and the page fades in

// click the second colour, then draw strokes across the page, row by row, until it is complete
var colour = GameObject.Find(palette[1]).transform.position;
Click(colour, true);
Click(colour, false);
for (float y = -1.75f; y < 2 && !page.IsComplete; y += 0.5f)
{
    for (float x = -1.75f; x < 2; x += 0.5f) Click(new Vector3(x, y), true);
    Click(new Vector3(1.75f, y), false);
    while (!page.CompletenessIsCalculated) // completeness is counted on the drawable's worker thread
    {
        Thread.Sleep(1);
        Engine.Frame();
    }
}
Console.WriteLine("marker colour: " + settings.MarkerColor);
Console.WriteLine("completeness: " + page.Completeness.ToString("0.00"));
Console.WriteLine("average colour: " + page.AverageColor);

// the Draw stage ends by itself: the page fades out and its painting is made final
while (!ScenarioPlayer.GetBoolVar("[enddraw]") || page.IsLiving) Engine.Frame();
Engine.Frame();
Console.WriteLine("[enddraw]: " + ScenarioPlayer.global_vars["[enddraw]"]);
Console.WriteLine("saved painting: " + Directory.GetFiles(Path.Combine(Application.persistentDataPath, "SavedTextures"), "*.painting").Single());

void Click(Vector3 point, bool down)
{
    Input.SetMousePosition(camera.WorldToScreenPoint(point));
    Input.SetMouseButton(0, down);
    Engine.Frame();
}

// a flat quad with a renderer, as the scene's sprites are
static GameObject Quad(string name, Vector3 center, Vector2 size, Transform parent)
{
    var go = new GameObject(name);
    var mesh = new Mesh();
    mesh.vertices = new[] { new Vector3(-size.x / 2, -size.y / 2), new Vector3(size.x / 2, -size.y / 2), new Vector3(size.x / 2, size.y / 2), new Vector3(-size.x / 2, size.y / 2) };
    mesh.triangles = new[] { 0, 2, 1, 0, 3, 2 };
    go.AddComponent<MeshFilter>().sharedMesh = mesh;
    go.AddComponent<MeshRenderer>();
    go.transform.SetParent(parent);
    go.transform.position = center;
    return go;
}

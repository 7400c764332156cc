// The host's part: a main camera and a small scene of the app's scripts, a second of frames through the engine stand-in, and what the scripts computed.
using System;
using UnityEngine;

Engine.Reset();
Screen.width = 1280;
Screen.height = 720;
Screen.dpi = 320; // a 4.6 inch phone

var camera = new GameObject("Main Camera").AddComponent<Camera>();
camera.tag = "MainCamera";
camera.transform.position = new Vector3(0, 0, -10);

new GameObject("Fader").AddComponent<Fading>();
var superCamera = new GameObject("Super Camera").AddComponent<Caltavel_SuperCamera>();
superCamera.RectSize = new Vector2(20, 12);
superCamera.CamPos = new Vector3(0, 0, -10);
superCamera.enable = true;
new GameObject("User Content").AddComponent<DynamicContent>();

Engine.RunFor(1f);

Console.WriteLine("fade alpha: " + GUI.color.a.ToString("0.00"));
Console.WriteLine("camera size: " + camera.orthographicSize.ToString("0.00"));
Console.WriteLine("user content: " + SaverLoader.LoadData("usercontentdata").Trim());

// The host's side of the engine stand-in (Unity has it and does not expose it): the scene's objects, the life cycle sent to scripts by method name, and the frame loop (Reset, Frame, Frames, RunFor, Pause, Quit).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Engine
	{
		internal static readonly List<GameObject> s_GameObjects = new List<GameObject>();
		internal static readonly List<Component> s_Components = new List<Component>();
		internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		internal static readonly List<(MonoBehaviour owner, string method, double time)> s_Invokes = new List<(MonoBehaviour, string, double)>();
		static readonly List<(Object obj, double time)> s_PendingDestroys = new List<(Object, double)>();
		static readonly Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();
		internal static GameObject s_Constructing;
		internal static bool s_InEndOfFrame;
		internal static int s_PendingScene = -1;
		internal static double s_FixedTime;
		internal static bool s_InFixedUpdate;

		// An empty scene, time 0, empty PlayerPrefs, a fresh persistentDataPath; what the last run left is destroyed first.
		public static void Reset()
		{
			foreach (GameObject go in s_GameObjects.ToArray())
				if (go.transform.m_Parent == null) DestroyGameObject(go);
			foreach (GameObject go in s_GameObjects) go.m_Destroyed = true;
			foreach (Component c in s_Components) c.m_Destroyed = true;
			s_GameObjects.Clear();
			s_Components.Clear();
			s_Coroutines.Clear();
			s_Invokes.Clear();
			s_PendingDestroys.Clear();
			s_PendingScene = -1;
			s_FixedTime = 0;
			Time.Reset();
			PlayerPrefs.Reset();
			Application.Reset();
			Resources.Reset();
			RemoteSettings.Reset();
			SceneManager.Reset();
			Analytics.Analytics.SentEvents.Clear();
			Input.Reset();
			Screen.Reset();
			SysUtilsProxy.Reset();
		}

		// One frame: time, input, Start, FixedUpdate (and coroutines waiting for it), Update, coroutines, Invokes, animation events, LateUpdate, OnGUI, end-of-frame coroutines, destroys, scene load.
		public static void Frame(float dt = 1f / 60f)
		{
			RunDestroys(); // what was destroyed between frames (e.g. in an Awake at set-up) goes before Start, as after a scene load
			Time.deltaTime = dt;
			Time.s_Time += dt;
			Time.frameCount++;
			Time.renderedFrameCount++;
			Input.BeginFrame();
			InAppProducts.Listen();
			RunStarts();
			float frameDelta = Time.deltaTime;
			// Neither dt nor the number of fixed steps is capped here, so a long frame runs every
			// fixed step it owes, unlike Unity, which limits a frame's time to
			// Time.maximumDeltaTime.
			while (s_FixedTime + Time.fixedDeltaTime <= Time.s_Time + 1e-6)
			{
				s_FixedTime += Time.fixedDeltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				SendToStarted("FixedUpdate");
				s_InFixedUpdate = true;
				RunCoroutines(false);
				s_InFixedUpdate = false;
			}
			Time.deltaTime = frameDelta;
			SendToStarted("Update");
			RunCoroutines(false);
			RunInvokes();
			foreach (Component c in s_Components.ToArray())
				if (c is Animation && ((Animation)c).isActiveAndEnabled) ((Animation)c).SendEvents();
			SendToStarted("LateUpdate");
			// OnGUI is sent once per frame here, while Unity calls it several times per frame,
			// once for each GUI event such as layout and repaint.
			SendToStarted("OnGUI");
			RunCoroutines(true);
			RunDestroys();
			RunSceneLoad();
		}

		public static void Frames(int n, float dt = 1f / 60f)
		{
			for (int i = 0; i < n; i++) Frame(dt);
		}

		public static void RunFor(float seconds, float dt = 1f / 60f)
		{
			Frames((int)Math.Ceiling(seconds / dt - 1e-4), dt);
		}

		public static void Pause(bool paused) { SendToActive("OnApplicationPause", paused); }

		public static void Quit() { Application.Quit(); }

		internal static Component CreateComponent(GameObject go, Type type)
		{
			s_Constructing = go;
			Component component;
			try
			{
				component = (Component)Activator.CreateInstance(type, true);
			}
			finally
			{
				s_Constructing = null;
			}
			go.m_Components.Add(component);
			if (!go.m_IsAsset) s_Components.Add(component);
			return component;
		}

		// Awake once the object is first active; OnEnable / OnDisable as "enabled and active" changes.
		internal static void UpdateState(Component c)
		{
			if (c.m_Destroyed) return;
			GameObject go = c.m_GameObject;
			if (!c.m_Awoken && go.activeInHierarchy && !go.m_Destroying && !c.m_Destroying)
			{
				c.m_Awoken = true;
				Send(c, "Awake");
			}
			var b = c as Behaviour;
			if (b == null) return;
			bool on = b.m_Enabled && c.m_Awoken && go.activeInHierarchy && !go.m_Destroying && !c.m_Destroying && !c.m_Destroyed;
			if (on && !b.m_OnEnableCalled)
			{
				b.m_OnEnableCalled = true;
				Send(b, "OnEnable");
			}
			else if (!on && b.m_OnEnableCalled)
			{
				b.m_OnEnableCalled = false;
				Send(b, "OnDisable");
			}
		}

		// After an object's activeInHierarchy changed; coroutines stop on deactivation.
		internal static void RefreshSubtree(GameObject go)
		{
			bool active = go.activeInHierarchy;
			foreach (Component c in go.m_Components.ToArray())
			{
				UpdateState(c);
				if (!active && c is MonoBehaviour) ((MonoBehaviour)c).StopAllCoroutines();
			}
			foreach (Transform child in go.transform.m_Children.ToArray())
				RefreshSubtree(child.gameObject);
		}

		// A registered asset (prefab) is not part of the scene.
		internal static void MakeAsset(GameObject go)
		{
			go.m_IsAsset = true;
			s_GameObjects.Remove(go);
			foreach (Component c in go.m_Components) s_Components.Remove(c);
			foreach (Transform child in go.transform.m_Children) MakeAsset(child.gameObject);
			RefreshSubtree(go);
		}

		static MethodInfo FindMethod(Type type, string name, int argCount)
		{
			var key = (type, name, argCount);
			MethodInfo method;
			if (s_Methods.TryGetValue(key, out method)) return method;
			for (Type t = type; t != null && method == null; t = t.BaseType)
				method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == argCount);
			s_Methods[key] = method;
			return method;
		}

		// Calls a script's message by name (private and inherited ones too); an exception is logged and the frame goes on.
		internal static bool Send(Object target, string message, object arg = null)
		{
			MethodInfo method = arg != null ? FindMethod(target.GetType(), message, 1) : null;
			object[] args = method != null ? new[] { arg } : null;
			if (method == null) method = FindMethod(target.GetType(), message, 0);
			if (method == null) return false;
			try
			{
				object result = method.Invoke(target, args);
				// Any message whose method returns an IEnumerator, Update included, is run as a
				// coroutine here; Unity does this only for some messages, such as Start, and
				// reports an error for Update.
				if (result is IEnumerator && target is MonoBehaviour) ((MonoBehaviour)target).StartCoroutine((IEnumerator)result);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
			}
			return true;
		}

		internal static void SendToActive(string message, object arg = null)
		{
			foreach (Component c in s_Components.ToArray())
				if (c.m_Awoken && !c.m_Destroyed && c.m_GameObject.activeInHierarchy) Send(c, message, arg);
		}

		static void SendToStarted(string message)
		{
			foreach (Component c in s_Components.ToArray())
			{
				var b = c as Behaviour;
				if (b != null && b.m_Started && b.m_OnEnableCalled && !b.m_Destroyed) Send(b, message);
			}
		}

		// Start before a script's first Update, for scripts enabled on active objects; ones created in Start start too.
		static void RunStarts()
		{
			bool started = true;
			while (started)
			{
				started = false;
				foreach (Component c in s_Components.ToArray())
				{
					var b = c as Behaviour;
					if (b == null || b.m_Started || !b.m_OnEnableCalled || b.m_Destroyed) continue;
					b.m_Started = true;
					started = true;
					Send(b, "Start");
				}
			}
		}

		static void RunCoroutines(bool endOfFrame)
		{
			s_InEndOfFrame = endOfFrame;
			foreach (Coroutine coroutine in s_Coroutines.ToArray())
				if (coroutine.IsReady(endOfFrame)) coroutine.Step();
			s_Coroutines.RemoveAll(c => c.m_Done);
			s_InEndOfFrame = false;
		}

		static void RunInvokes()
		{
			var due = s_Invokes.Where(i => i.time <= Time.s_Time).ToList();
			s_Invokes.RemoveAll(i => i.time <= Time.s_Time);
			foreach (var invoke in due)
				if (!invoke.owner.m_Destroyed) Send(invoke.owner, invoke.method);
		}

		internal static void ScheduleDestroy(Object obj, float t)
		{
			s_PendingDestroys.Add((obj, Time.s_Time + t));
		}

		static void RunDestroys()
		{
			while (true)
			{
				var due = s_PendingDestroys.Where(d => d.time <= Time.s_Time).ToList();
				if (due.Count == 0) return;
				s_PendingDestroys.RemoveAll(d => d.time <= Time.s_Time);
				foreach (var d in due) DestroyNow(d.obj);
			}
		}

		static void RunSceneLoad()
		{
			if (s_PendingScene < 0) return;
			int scene = s_PendingScene;
			s_PendingScene = -1;
			foreach (GameObject go in s_GameObjects.ToArray())
				if (go.transform.m_Parent == null && !go.m_DontDestroyOnLoad) DestroyGameObject(go);
			SceneManager.Loaded(scene);
		}

		internal static void DestroyNow(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.m_Destroyed) return;
			if (obj is GameObject) DestroyGameObject((GameObject)obj);
			else if (obj is Component) DestroyComponent((Component)obj);
			else obj.m_Destroyed = true;
		}

		// OnDisable, then OnDestroy if it was awake; its coroutines and Invokes end.
		static void DestroyComponent(Component c)
		{
			if (c.m_Destroyed) return;
			c.m_Destroying = true;
			UpdateState(c);
			if (c.m_Awoken) Send(c, "OnDestroy");
			c.m_Destroyed = true;
			if (c is MonoBehaviour) ((MonoBehaviour)c).StopAllCoroutines();
			s_Invokes.RemoveAll(i => ReferenceEquals(i.owner, c));
			c.m_GameObject.m_Components.Remove(c);
			s_Components.Remove(c);
		}

		// The object's components, then its children, then the object itself.
		static void DestroyGameObject(GameObject go)
		{
			if (go.m_Destroyed) return;
			go.m_Destroying = true;
			Transform transform = go.transform;
			foreach (Component c in go.m_Components.ToArray())
				if (c != transform) DestroyComponent(c);
			foreach (Transform child in transform.m_Children.ToArray())
				DestroyGameObject(child.gameObject);
			if (transform.m_Parent != null) transform.m_Parent.m_Children.Remove(transform);
			transform.m_Parent = null;
			transform.m_Destroyed = true;
			go.m_Destroyed = true;
			s_Components.Remove(transform);
			s_GameObjects.Remove(go);
		}

		// A GameObject is copied with its children and components; references into the copy point at the copies.
		internal static Object Instantiate(Object original, bool place, Vector3 position, Quaternion rotation)
		{
			// Only a GameObject can be copied here, and any other Object fails this cast, unlike
			// Unity, which clones a component's whole GameObject and returns the matching
			// component of the copy.
			var source = (GameObject)original;
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject root = CloneHierarchy(source, null, map);
			root.name = source.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component && !(pair.Key is Transform)) CopyFields((Component)pair.Key, (Component)pair.Value, map);
			if (place)
			{
				root.transform.position = position;
				root.transform.rotation = rotation;
			}
			RefreshSubtree(root);
			return root;
		}

		static GameObject CloneHierarchy(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			var go = source.transform is RectTransform ? new GameObject(source.name, typeof(RectTransform)) : new GameObject(source.name);
			go.m_ActiveSelf = source.m_ActiveSelf;
			go.tag = source.tag;
			go.hideFlags = source.hideFlags;
			map[source] = go;
			Transform from = source.transform, to = go.transform;
			map[from] = to;
			to.localPosition = from.localPosition;
			to.localRotation = from.localRotation;
			to.localScale = from.localScale;
			if (to is RectTransform) ((RectTransform)to).sizeDelta = ((RectTransform)from).sizeDelta;
			if (parent != null)
			{
				to.m_Parent = parent;
				parent.m_Children.Add(to);
			}
			foreach (Component c in source.m_Components)
			{
				if (c is Transform) continue;
				Component copy = CreateComponent(go, c.GetType());
				copy.hideFlags = c.hideFlags;
				if (c is Behaviour) ((Behaviour)copy).m_Enabled = ((Behaviour)c).m_Enabled;
				map[c] = copy;
			}
			foreach (Transform child in from.m_Children)
				CloneHierarchy(child.gameObject, to, map);
			return go;
		}

		// Scripts: their serialized fields (Unity's rules); the stand-in's own components: all their fields.
		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				bool engineType = t.Namespace == "UnityEngine";
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (engineType || JsonUtility.IsSerializedField(f))
						f.SetValue(to, CopyValue(f.GetValue(from), map));
			}
		}

		static object CopyValue(object value, Dictionary<Object, Object> map)
		{
			if (value == null) return null;
			Object obj = value as Object;
			if (!ReferenceEquals(obj, null))
			{
				Object copy;
				return map.TryGetValue(obj, out copy) ? copy : obj;
			}
			Type type = value.GetType();
			if (type.IsValueType || value is string || value is Delegate) return value;
			if (value is Array)
			{
				var array = (Array)((Array)value).Clone();
				for (int i = 0; i < array.Length; i++) array.SetValue(CopyValue(array.GetValue(i), map), i);
				return array;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				var list = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value) list.Add(CopyValue(item, map));
				return list;
			}
			if (type.Namespace == "UnityEngine")
			{
				object own = RuntimeHelpers.GetUninitializedObject(type);
				for (Type t = type; t != null; t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						f.SetValue(own, CopyValue(f.GetValue(value), map));
				return own;
			}
			if (!type.IsDefined(typeof(SerializableAttribute), false)) return value;
			object clone = JsonUtility.NewInstance(type);
			foreach (FieldInfo f in JsonUtility.SerializedFields(type))
				f.SetValue(clone, CopyValue(f.GetValue(value), map));
			return clone;
		}
	}
}

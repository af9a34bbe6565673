// Stand-in for the Unity engine: the scene, the frame loop and the messages it sends, input set by
// the host, and the small static services (Time, Screen, Application, Debug, Gizmos).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// The scene that Unity would load: the host builds it, calls Load once, then runs frames.
	/// </summary>
	public static class Engine
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static List<Object> pendingDestroys = new List<Object>();
		internal static bool loaded;
		static Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

		public static bool quit;
		public static int exceptions;

		/// <summary>Starts an empty scene.</summary>
		public static void NewScene()
		{
			objects.Clear();
			behaviours.Clear();
			pendingDestroys.Clear();
			loaded = false;
			quit = false;
			exceptions = 0;
			Input.Reset();
		}

		/// <summary>Takes the object out of the scene: a template that is never found, woken or updated.</summary>
		public static void MakePrefab(GameObject prefab)
		{
			objects.Remove(prefab);
			foreach (Transform child in prefab.transform.children) MakePrefab(child.gameObject);
		}

		/// <summary>Wakes the scene's active objects in the order they were made.</summary>
		public static void Load()
		{
			loaded = true;
			foreach (GameObject o in objects.ToArray())
				if (o.activeInHierarchy) WakeOwn(o);
		}

		/// <summary>The object and its children, where active.</summary>
		internal static void Wake(GameObject o)
		{
			if (!o.activeInHierarchy) return;
			WakeOwn(o);
			foreach (Transform child in o.transform.children.ToArray()) Wake(child.gameObject);
		}

		static void WakeOwn(GameObject o)
		{
			foreach (Component c in o.components.ToArray())
				if (c is MonoBehaviour b && !b.awoken) WakeBehaviour(b);
		}

		internal static void WakeBehaviour(MonoBehaviour b)
		{
			b.awoken = true;
			behaviours.Add(b);
			Send(b, "Awake");
		}

		/// <summary>
		/// One frame: Start, FixedUpdate, the mouse messages, Update, then the host's action (a
		/// button's click), then the pending destroys.
		/// </summary>
		public static void RunFrame(Action action = null)
		{
			Input.BeginFrame();
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (!b.started && Live(b)) { b.started = true; Send(b, "Start"); }
			SendAll("FixedUpdate");
			MouseMessages();
			SendAll("Update");
			if (action != null) Guard(action);
			FlushDestroys();
		}

		static bool Live(MonoBehaviour b) { return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy; }

		static void SendAll(string message)
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (Live(b)) Send(b, message);
		}

		/// <summary>
		/// To the object nearest the mouse's world point whose enabled BoxCollider2D holds it.
		/// </summary>
		static void MouseMessages()
		{
			Camera camera = Camera.main;
			if (camera == null) return;
			Vector3 point = camera.ScreenToWorldPoint(Input.mousePosition);
			GameObject nearest = null;
			float nearestDistance = float.MaxValue;
			foreach (GameObject o in objects)
			{
				BoxCollider2D box = o.GetComponent<BoxCollider2D>();
				if (box == null || !box.enabled || o.destroyed || !o.activeInHierarchy) continue;
				Vector3 centre = o.transform.position;
				Vector3 scale = o.transform.lossyScale;
				float distance = Vector2.Distance(point, centre);
				if (Mathf.Abs(point.x - centre.x) <= box.size.x * scale.x / 2 && Mathf.Abs(point.y - centre.y) <= box.size.y * scale.y / 2 && distance < nearestDistance)
				{
					nearest = o;
					nearestDistance = distance;
				}
			}
			if (nearest == null) return;
			foreach (Component c in nearest.components.ToArray())
			{
				if (!(c is MonoBehaviour b) || !Live(b)) continue;
				if (Input.GetMouseButtonDown(0)) Send(b, "OnMouseDown");
				Send(b, "OnMouseOver");
			}
		}

		static void FlushDestroys()
		{
			foreach (Object o in pendingDestroys.ToArray())
			{
				if (o is GameObject g) MarkDestroyed(g);
				else if (o is Component c) { c.destroyed = true; c.gameObject.components.Remove(c); }
			}
			pendingDestroys.Clear();
			objects.RemoveAll(o => o.destroyed);
			behaviours.RemoveAll(b => b.destroyed);
		}

		static void MarkDestroyed(GameObject g)
		{
			if (g.destroyed) return;
			g.destroyed = true;
			foreach (Component c in g.components) c.destroyed = true;
			foreach (Transform child in g.transform.children) MarkDestroyed(child.gameObject);
			if (g.transform.parent != null && !g.transform.parent.destroyed) g.transform.parent = null;
		}

		static void Send(MonoBehaviour b, string message)
		{
			Type type = b.GetType();
			if (!messages.TryGetValue((type, message), out MethodInfo method))
			{
				method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
				messages[(type, message)] = method;
			}
			if (method != null) Guard(() => method.Invoke(b, null));
		}

		/// <summary>Like Unity, an exception in a script is logged and the frame goes on.</summary>
		static void Guard(Action action)
		{
			try
			{
				action();
			}
			catch (Exception e)
			{
				exceptions++;
				Debug.Log("Exception: " + (e is TargetInvocationException && e.InnerException != null ? e.InnerException : e));
			}
		}
	}

	public enum KeyCode { A, D, S, W, UpArrow, DownArrow, LeftArrow, RightArrow, LeftShift, RightShift }

	/// <summary>
	/// Set by the host. A key or button held since the last frame began counts as gone down in the
	/// next frame; keys go by Unity's names ("a", "left", "left shift"), mouse buttons as "mouse 0".
	/// </summary>
	public static class Input
	{
		public static Vector3 mousePosition;
		public static float scrollWheel;
		static HashSet<string> held = new HashSet<string>();
		static HashSet<string> pendingDown = new HashSet<string>();
		static HashSet<string> down = new HashSet<string>();

		internal static void Reset()
		{
			mousePosition = Vector3.zero;
			scrollWheel = 0;
			held.Clear();
			pendingDown.Clear();
			down.Clear();
		}

		public static void Hold(string name)
		{
			held.Add(name);
			pendingDown.Add(name);
		}

		public static void Release(string name) { held.Remove(name); }

		internal static void BeginFrame()
		{
			down = pendingDown;
			pendingDown = new HashSet<string>();
		}

		public static bool GetKey(string name) { return held.Contains(name) || down.Contains(name); }

		public static bool GetKey(KeyCode key)
		{
			string name = key.ToString();
			if (name.EndsWith("Arrow")) name = name.Substring(0, name.Length - 5);
			else if (name.EndsWith("Shift")) name = name.Substring(0, name.Length - 5) + " shift";
			return GetKey(name.ToLowerInvariant());
		}

		public static bool GetMouseButton(int button) { return GetKey("mouse " + button); }

		public static bool GetMouseButtonDown(int button) { return down.Contains("mouse " + button); }

		public static float GetAxis(string axisName) { return axisName == "Mouse ScrollWheel" ? scrollWheel : 0f; }
	}

	public static class Time
	{
		public static float deltaTime { get { return 0.02f; } }
	}

	public static class Screen
	{
		public static int width { get { return 1920; } }
		public static int height { get { return 1080; } }
	}

	public static class Application
	{
		public static void Quit() { Engine.quit = true; }
	}

	public static class Debug
	{
		public static TextWriter output = Console.Error;

		public static void Log(object message) { output.WriteLine(message); }
	}

	/// <summary>Draws nothing.</summary>
	public static class Gizmos
	{
		public static Color color;
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawSphere(Vector3 center, float radius) { }
	}
}

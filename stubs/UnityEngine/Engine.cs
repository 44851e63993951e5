// Stands in for the Unity engine: the running scene and its frames, time, input and the log.
// Scene is the host's side, which the engine's editor and player would be; the rest is what the
// scripts call. Not Unity's code.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Scene
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<GameObject> destroyed = new List<GameObject>();
		static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

		public static IEnumerable<GameObject> Objects { get { return objects; } }

		public static void Clear()
		{
			objects.Clear();
			destroyed.Clear();
			touching.Clear();
			Time.time = 0f;
			Input.Clear();
		}

		// A prefab leaves the running scene, with its children, until Instantiate copies it in.
		public static void MakePrefab(GameObject prefab)
		{
			foreach (Transform t in prefab.transform.GetComponentsInChildren<Transform>())
				objects.Remove(t.gameObject);
		}

		// Start once before the first Update, then Update, repeating invokes, physics and
		// LateUpdate for the objects active as the frame begins; destroys at the end.
		public static void Frame(float deltaTime)
		{
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			List<GameObject> live = objects.Where(o => o.activeInHierarchy).ToList();
			foreach (MonoBehaviour b in Behaviours(live).Where(b => !b.started))
			{
				b.started = true;
				Send(b, "Start");
			}
			foreach (MonoBehaviour b in Behaviours(live))
				Send(b, "Update");
			foreach (MonoBehaviour b in Behaviours(live))
				foreach (MonoBehaviour.Repeat r in b.repeats.ToList())
					for (; r.rate > 0f && r.next <= Time.time; r.next += r.rate)
						Send(b, r.method);
			StepPhysics(live, deltaTime);
			foreach (MonoBehaviour b in Behaviours(live))
				Send(b, "LateUpdate");
			foreach (GameObject o in destroyed.Distinct().ToList())
				foreach (Transform t in o.transform.GetComponentsInChildren<Transform>())
				{
					foreach (MonoBehaviour b in t.gameObject.components.OfType<MonoBehaviour>())
						Send(b, "OnDestroy");
					objects.Remove(t.gameObject);
				}
			destroyed.Clear();
			Input.EndFrame();
		}

		static void StepPhysics(List<GameObject> live, float deltaTime)
		{
			live = live.Where(o => o.activeInHierarchy).ToList();
			foreach (GameObject o in live)
			{
				Rigidbody body = o.GetComponent<Rigidbody>();
				Rigidbody2D body2D = o.GetComponent<Rigidbody2D>();
				if (body != null)
					o.transform.position += body.velocity * deltaTime;
				if (body2D != null)
					o.transform.position += (Vector3)body2D.velocity * deltaTime;
			}
			List<Collider2D> colliders = live.SelectMany(o => o.components.OfType<Collider2D>()).ToList();
			HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++)
					if (colliders[i].gameObject != colliders[j].gameObject && colliders[i].Overlaps(colliders[j]))
						now.Add((colliders[i], colliders[j]));
			foreach ((Collider2D a, Collider2D b) in now.Where(pair => !touching.Contains(pair)).ToList())
			{
				foreach (MonoBehaviour m in a.gameObject.components.OfType<MonoBehaviour>().ToList())
					Send(m, "OnTriggerEnter2D", b);
				foreach (MonoBehaviour m in b.gameObject.components.OfType<MonoBehaviour>().ToList())
					Send(m, "OnTriggerEnter2D", a);
			}
			touching = now;
		}

		static List<MonoBehaviour> Behaviours(List<GameObject> live)
		{
			return live.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
		}

		// Finds the method by name whatever its access, as the engine does.
		static void Send(MonoBehaviour b, string method, params object[] args)
		{
			MethodInfo m = b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (m != null && b.gameObject.activeInHierarchy)
				m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args, null);
		}
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
	}

	public enum KeyCode
	{
		Space = 32
	}

	// Keys and buttons are held or let go by the host between frames; a "down" lasts one frame.
	public static class Input
	{
		static HashSet<object> held = new HashSet<object>();
		static HashSet<object> heldLastFrame = new HashSet<object>();

		public static Vector3 mousePosition;

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return held.Contains(key) && !heldLastFrame.Contains(key); }
		public static bool GetButtonDown(string buttonName) { return held.Contains(buttonName) && !heldLastFrame.Contains(buttonName); }

		public static void SetKey(KeyCode key, bool down) { Set(key, down); }
		public static void SetButton(string buttonName, bool down) { Set(buttonName, down); }

		static void Set(object keyOrButton, bool down)
		{
			if (down)
				held.Add(keyOrButton);
			else
				held.Remove(keyOrButton);
		}

		internal static void EndFrame() { heldLastFrame = new HashSet<object>(held); }

		internal static void Clear()
		{
			held.Clear();
			heldLastFrame.Clear();
			mousePosition = Vector3.zero;
		}
	}

	public static class Debug
	{
		public static void LogError(object message) { Console.Error.WriteLine(message); }
	}

	public static class Application
	{
		public static int targetFrameRate;
	}
}

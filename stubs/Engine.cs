// Stand-in for the Unity engine core (UnityEngine): objects, components, the life cycle and the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	public class Object
	{
		static int count;
		internal readonly int id = ++count;
		internal bool destroyed;
		string objectName;
		public virtual string name { get => objectName; set => objectName = value; }

		static bool Alive(Object o) => (object)o != null && !o.destroyed;
		public static bool operator ==(Object a, Object b) => Alive(a) ? ReferenceEquals(a, b) : !Alive(b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => Alive(o);
		public override string ToString() => name + " (" + GetType().Name + ")";

		public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
		{
			var map = new Dictionary<Object, Object>();
			var clone = Engine.Clone(original, null, map);
			clone.name = original.name + "(Clone)";
			foreach (var pair in map)
				Engine.CopyFields(pair.Key, pair.Value, map);
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			if (Engine.started && clone.activeInHierarchy)
				Engine.Activate(clone, true);
			return clone;
		}

		public static void Destroy(Object obj) => Engine.doomed.Add(obj);
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		public int layer;
		internal bool active = true;
		internal readonly List<Component> components = new List<Component>();
		public Transform transform { get; }

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			Attach(transform);
			Engine.roots.Add(this);
		}

		internal void Attach(Component c)
		{
			c.gameObject = this;
			c.born = Engine.frame;
			components.Add(c);
		}

		public bool activeSelf => active;
		public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			if (active == value)
				return;
			bool was = activeInHierarchy;
			active = value;
			if (Engine.started && was != activeInHierarchy)
				Engine.Activate(this, value);
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
		public T[] GetComponents<T>() => components.OfType<T>().ToArray();

		public T AddComponent<T>() where T : Component, new()
		{
			var c = new T();
			Attach(c);
			if (Engine.started && activeInHierarchy)
				Engine.Wake(c);
			return c;
		}

		public T GetComponentInChildren<T>()
		{
			var found = GetComponent<T>();
			if (found != null)
				return found;
			foreach (var child in transform.children)
				if (child.gameObject.activeInHierarchy && (found = child.gameObject.GetComponentInChildren<T>()) != null)
					return found;
			return default;
		}

		public void SendMessage(string method, object value = null)
		{
			// A message that no component handles is silently dropped, unlike Unity's default,
			// which logs an error when there is no receiver.
			foreach (var c in components.ToList())
				Engine.Send(c, method, value);
		}

		public void BroadcastMessage(string method)
		{
			SendMessage(method);
			foreach (var child in transform.children.ToList())
				child.gameObject.BroadcastMessage(method);
		}

		public static GameObject Find(string path)
		{
			// A name without a slash also matches inactive objects here, while Unity's
			// GameObject.Find returns only active ones.
			if (!path.Contains('/'))
				return Engine.All(false).FirstOrDefault(g => g.name == path);
			var parts = path.TrimStart('/').Split('/');
			var current = Engine.roots.FirstOrDefault(g => g.name == parts[0])?.transform;
			for (int i = 1; i < parts.Length && current != null; i++)
				current = current.children.FirstOrDefault(t => t.name == parts[i]);
			return current?.gameObject;
		}

		/// <summary>
		/// An undefined tag just yields an empty array here; Unity throws for a tag that is not
		/// defined.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.All(true).Where(g => g.tag == tag).ToArray();
	}

	public class Component : Object
	{
		internal bool awoken, started;
		internal int born;
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public Component GetComponent(Type type) => gameObject.GetComponent(type);
		public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
		internal virtual void Tick() { }
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;
		public bool enabled
		{
			get => isEnabled;
			set
			{
				if (isEnabled == value)
					return;
				isEnabled = value;
				if (awoken && gameObject.activeInHierarchy)
					Engine.Send(this, value ? "OnEnable" : "OnDisable");
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal class Routine { public IEnumerator body; public int frame; public double at; }
		internal class Repeat { public string method; public double at; public float rate; }
		internal readonly List<Routine> routines = new List<Routine>();
		internal readonly List<Repeat> repeats = new List<Repeat>();

		public void StartCoroutine(IEnumerator routine)
		{
			var r = new Routine { body = routine };
			routines.Add(r);
			Engine.Advance(this, r);
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate) =>
			repeats.Add(new Repeat { method = methodName, at = Time.now + time, rate = repeatRate });

		public static void print(object message) => Debug.Log(message);
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public enum Space { World, Self }

	public class Transform : Component
	{
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();

		public Transform parent
		{
			get => parentTransform;
			set
			{
				if (parentTransform == null) Engine.roots.Remove(gameObject); else parentTransform.children.Remove(this);
				parentTransform = value;
				if (value == null) Engine.roots.Add(gameObject); else value.children.Add(this);
			}
		}

		public Vector3 position
		{
			// Parent scale is ignored, so a scaled parent does not stretch its children's
			// positions as it does in Unity.
			get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
			set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
		}

		public Quaternion rotation
		{
			get => parent == null ? localRotation : parent.rotation * localRotation;
			set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
		}

		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		public void LookAt(Transform target) => rotation = Quaternion.LookRotation(target.position - position);

		public void Translate(float x, float y, float z, Space relativeTo)
		{
			var move = new Vector3(x, y, z);
			position += relativeTo == Space.Self ? rotation * move : move;
		}

		public void Rotate(float x, float y, float z, Space relativeTo)
		{
			var turn = Quaternion.Euler(x, y, z);
			if (relativeTo == Space.Self) localRotation = localRotation * turn; else rotation = turn * rotation;
		}
	}

	public static class Time
	{
		internal static double now;
		public static float deltaTime { get; internal set; }
		public static float timeScale = 1f;
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
	}

	public static class Application
	{
		public static string persistentDataPath
		{
			get
			{
				var path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH")
					?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ZombieDefence");
				Directory.CreateDirectory(path);
				return path;
			}
		}
	}

	public static class JsonUtility
	{
		static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
		public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);
		public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
	}

	public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	public class HideInInspector : Attribute { }
	public class SerializeField : Attribute { }

	/// <summary>The frame loop that Unity runs for the scene; the host calls it.</summary>
	public static class Engine
	{
		internal static readonly List<GameObject> roots = new List<GameObject>();
		internal static readonly List<Object> doomed = new List<Object>();
		internal static bool started;
		internal static int frame;
		static HashSet<(BoxCollider, BoxCollider)> touching = new HashSet<(BoxCollider, BoxCollider)>();
		static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();

		public static void Run(float seconds)
		{
			for (int i = 0, frames = (int)Math.Round(seconds * 30); i < frames; i++)
				Step(1f / 30);
		}

		public static void Step(float seconds)
		{
			if (!started)
			{
				started = true;
				foreach (var go in roots.ToList())
					if (go.activeInHierarchy)
						Activate(go, true);
			}
			frame++;
			Time.deltaTime = seconds * Time.timeScale;
			Time.now += Time.deltaTime;
			var live = All(true).SelectMany(g => g.components).ToList();
			foreach (var c in live)
				if (Usable(c) && !c.started && c.born < frame)
				{
					c.started = true;
					Send(c, "Start");
				}
			foreach (var c in live)
				if (Usable(c) && c.started)
					Send(c, "Update");
			foreach (var c in live)
				if (Usable(c))
					try { c.Tick(); }
					catch (Exception e) { Report(e); }
			// Trigger messages come after Update and the component ticks each frame, whereas Unity
			// sends them in its physics step before Update.
			Triggers();
			foreach (var m in live.OfType<MonoBehaviour>())
			{
				foreach (var r in m.routines.ToList())
					if (m.gameObject.activeInHierarchy && m.routines.Contains(r) && frame > r.frame && Time.now >= r.at - 1e-6)
						Advance(m, r);
				foreach (var r in m.repeats.ToList())
					for (; Usable(m) && Time.now >= r.at - 1e-6; r.at += r.rate)
						Send(m, r.method);
			}
			var gone = doomed.ToList();
			doomed.Clear();
			foreach (var obj in gone)
				Remove(obj);
		}

		public static void Reset()
		{
			foreach (var go in All(false).ToList())
				Kill(go, false);
			roots.Clear();
			doomed.Clear();
			touching.Clear();
			started = false;
			frame = 0;
			Time.now = 0;
			Time.deltaTime = 0;
			Time.timeScale = 1f;
			PathologicalGames.PoolManager.Pools.Clear();
			UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.axes.Clear();
		}

		internal static IEnumerable<GameObject> All(bool activeOnly)
		{
			var stack = new Stack<GameObject>(Enumerable.Reverse(roots));
			while (stack.Count > 0)
			{
				var go = stack.Pop();
				if (activeOnly && !go.active)
					continue;
				yield return go;
				for (int i = go.transform.children.Count - 1; i >= 0; i--)
					stack.Push(go.transform.children[i].gameObject);
			}
		}

		static bool Usable(Component c) => !c.destroyed && c.gameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabled);

		internal static void Wake(Component c)
		{
			if (c.awoken)
				return;
			c.awoken = true;
			Send(c, "Awake");
			if (c is Behaviour b && b.enabled)
				Send(c, "OnEnable");
		}

		internal static void Activate(GameObject go, bool on)
		{
			foreach (var c in go.components.ToList())
			{
				if (on && !c.awoken)
					Wake(c);
				else if (c is Behaviour b && b.enabled)
					Send(c, on ? "OnEnable" : "OnDisable");
				if (!on && c is MonoBehaviour m)
					m.routines.Clear();
			}
			foreach (var child in go.transform.children.ToList())
				if (child.gameObject.active)
					Activate(child.gameObject, on);
		}

		static void Kill(GameObject go, bool notify)
		{
			go.destroyed = true;
			foreach (var c in go.components)
			{
				if (notify && c.awoken)
					Send(c, "OnDestroy");
				c.destroyed = true;
			}
			foreach (var child in go.transform.children)
				Kill(child.gameObject, notify);
		}

		static void Remove(Object obj)
		{
			if (obj.destroyed)
				return;
			// A destroyed component is removed without the OnDisable and OnDestroy messages that
			// Unity sends.
			if (obj is Component c)
			{
				c.destroyed = true;
				c.gameObject.components.Remove(c);
				return;
			}
			var go = (GameObject)obj;
			if (go.activeInHierarchy)
				Activate(go, false);
			if (go.transform.parent == null) roots.Remove(go); else go.transform.parent.children.Remove(go.transform);
			Kill(go, true);
		}

		internal static void Advance(MonoBehaviour m, MonoBehaviour.Routine r)
		{
			bool more;
			try { more = r.body.MoveNext(); }
			catch (Exception e) { Report(e); more = false; }
			if (!more)
			{
				m.routines.Remove(r);
				return;
			}
			r.frame = frame;
			r.at = Time.now + (r.body.Current is WaitForSeconds wait ? wait.seconds : 0);
		}

		/// <summary>Calls a message method by name, private ones included, as Unity does.</summary>
		internal static void Send(Component c, string name, object value = null)
		{
			var key = (c.GetType(), name, value != null);
			if (!methods.TryGetValue(key, out var method))
			{
				for (var t = c.GetType(); t != null && method == null; t = t.BaseType)
					method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(x => x.Name == name && x.GetParameters().Length <= 1)
						.OrderBy(x => x.GetParameters().Length == (value == null ? 0 : 1) ? 0 : 1).FirstOrDefault();
				methods[key] = method;
			}
			if (method == null)
				return;
			try { method.Invoke(c, method.GetParameters().Length == 0 ? null : new[] { value }); }
			catch (TargetInvocationException e) { Report(e.InnerException); }
		}

		internal static void Report(Exception e) =>
			Console.WriteLine(e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n')[0].Trim());

		internal static GameObject Clone(GameObject original, Transform parent, Dictionary<Object, Object> map)
		{
			var go = new GameObject(original.name) { tag = original.tag, layer = original.layer, active = original.active };
			if (parent != null)
				go.transform.parent = parent;
			map[original] = go;
			foreach (var c in original.components)
			{
				var copy = c is Transform ? go.transform : (Component)Activator.CreateInstance(c.GetType());
				if (!(c is Transform))
					go.Attach(copy);
				map[c] = copy;
			}
			foreach (var child in original.transform.children)
				Clone(child.gameObject, go.transform, map);
			return go;
		}

		/// <summary>Copies a component's own fields; references into the cloned tree point at their clones.</summary>
		internal static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
		{
			if (from is Transform t)
			{
				var copy = (Transform)to;
				copy.localPosition = t.localPosition;
				copy.localRotation = t.localRotation;
				copy.localScale = t.localScale;
				return;
			}
			if (!(from is Component))
				return;
			if (from is Behaviour b)
				((Behaviour)to).enabled = b.enabled;
			// Every field is copied, private unserialized ones too, whereas Unity's Instantiate
			// copies only serialized state.
			for (var type = from.GetType(); type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component); type = type.BaseType)
				foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					var value = f.GetValue(from);
					f.SetValue(to, value is Object o && map.TryGetValue(o, out var mapped) ? mapped : value);
				}
		}

		static void Triggers()
		{
			var colliders = All(true).SelectMany(g => g.components).OfType<BoxCollider>().Where(c => c.enabled).ToList();
			var now = new HashSet<(BoxCollider, BoxCollider)>();
			foreach (var a in colliders)
				foreach (var b in colliders)
				{
					// Any overlapping pair with a trigger raises messages even without a
					// Rigidbody, which Unity requires, and no OnTriggerExit is sent when a pair
					// separates, unlike Unity.
					if (a.id >= b.id || a.gameObject == b.gameObject || !(a.isTrigger || b.isTrigger) || !a.Overlaps(b))
						continue;
					now.Add((a, b));
					bool first = !touching.Contains((a, b));
					foreach (var (self, other) in new[] { (a, b), (b, a) })
					{
						if (first)
							self.gameObject.SendMessage("OnTriggerEnter", other);
						self.gameObject.SendMessage("OnTriggerStay", other);
					}
				}
			touching = now;
		}
	}
}

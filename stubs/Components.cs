// Stand-in for Unity's built-in components (UnityEngine, UnityEngine.AI, UnityEngine.UI, UnityEngine.Events,
// UnityEngine.SceneManagement): plain box triggers, falling bodies, clip-based animation, straight-line navigation and UI.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider : Behaviour
	{
		public bool isTrigger;
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;

		internal bool Overlaps(BoxCollider other)
		{
			Vector3 a = transform.position, b = other.transform.position;
			// Boxes are compared axis-aligned about the object's position, ignoring rotation and
			// scale, whereas Unity's BoxCollider turns and scales with its transform.
			return Math.Abs(a.x - b.x) * 2 <= size.x + other.size.x
				&& Math.Abs(a.y - b.y) * 2 <= size.y + other.size.y
				&& Math.Abs(a.z - b.z) * 2 <= size.z + other.size.z;
		}
	}

	public class Rigidbody : Component
	{
		public bool isKinematic;
		float fallSpeed;

		/// <summary>
		/// Bodies only fall straight down and stop at y 0, with no collisions or forces, unlike
		/// Unity's Rigidbody physics.
		/// </summary>
		internal override void Tick()
		{
			if (isKinematic)
				return;
			fallSpeed += 9.81f * Time.deltaTime;
			var p = transform.position;
			p.y = Math.Max(0, p.y - fallSpeed * Time.deltaTime);
			if (p.y == 0)
				fallSpeed = 0;
			transform.position = p;
		}
	}

	public class Sprite : Object { }

	public class SpriteRenderer : Behaviour
	{
		public Sprite sprite;
		public Color color = new Color(1, 1, 1);
	}

	public class MeshRenderer : Behaviour { }

	public class CanvasGroup : Behaviour
	{
		public float alpha = 1;
		public bool interactable = true;
		public bool blocksRaycasts = true;
	}

	/// <summary>A clip the scene gives an Animator: events are sent by name when their time passes.</summary>
	public class AnimationClip
	{
		public string name;
		public float length = 1;
		public bool loop;
		public Vector3 move;
		public List<(float time, string function)> events = new List<(float, string)>();
	}

	public class Animator : Behaviour
	{
		public List<AnimationClip> clips = new List<AnimationClip>();
		public string state;
		AnimationClip clip;
		float clipTime;
		Vector3 from;

		public void Play(string stateName)
		{
			state = stateName;
			clip = clips.FirstOrDefault(c => c.name == stateName);
			clipTime = 0;
			from = transform.position;
		}

		internal override void Tick()
		{
			var c = clip;
			if (c == null || !c.loop && clipTime >= c.length)
				return;
			float before = clipTime;
			clipTime += Time.deltaTime;
			Fire(c, before, clipTime);
			for (; c.loop && clipTime >= c.length && clip == c; Fire(c, -1, clipTime))
				clipTime -= c.length;
			if (clip != c)
				return;
			clipTime = Math.Min(clipTime, c.length);
			if (Vector3.SqrMagnitude(c.move) > 0)
				transform.position = from + c.move * (clipTime / c.length);
		}

		void Fire(AnimationClip c, float after, float upTo)
		{
			foreach (var e in c.events)
				if (clip == c && e.time > after && e.time <= upTo)
					gameObject.SendMessage(e.function);
		}
	}
}

namespace UnityEngine.AI
{
	public class NavMeshAgent : Behaviour
	{
		public float speed = 3.5f;
		public float stoppingDistance;
		public bool isStopped;
		public Vector3 destination;
		bool hasPath;

		public bool SetDestination(Vector3 target)
		{
			destination = target;
			hasPath = true;
			return true;
		}

		public void Stop() => isStopped = true;

		void OnDisable()
		{
			hasPath = false;
			isStopped = false;
		}

		internal override void Tick()
		{
			if (!hasPath || isStopped)
				return;
			var way = destination - transform.position;
			float left = way.magnitude - stoppingDistance;
			// The agent walks a straight line to its destination, ignoring any navmesh or
			// obstacles, unlike Unity, which follows a computed path.
			if (left > 0)
				transform.position += way * (Math.Min(speed * Time.deltaTime, left) / way.magnitude);
		}
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;

	public class Button : Behaviour
	{
		public bool interactable = true;
		public ButtonClickedEvent onClick = new ButtonClickedEvent();

		public class ButtonClickedEvent
		{
			readonly List<UnityAction> listeners = new List<UnityAction>();
			public void AddListener(UnityAction call) => listeners.Add(call);
			public void RemoveListener(UnityAction call) => listeners.RemoveAll(l => l == call);

			public void Invoke()
			{
				foreach (var call in listeners.ToList())
					call();
			}
		}
	}

	public class Text : Behaviour
	{
		public string text = "";
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager { }
}

// Small working replacements of the outside packages the scripts use: Standard Assets' CrossPlatformInputManager,
// PathologicalGames' PoolManager/SpawnPool and TargetTracker, and HWRWeaponSystem's AILook and WeaponLauncher.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UnityStandardAssets.CrossPlatformInput
{
	/// <summary>
	/// Input axes live in one static dictionary that the program can set directly. SpawnPool
	/// registers under its poolName on Awake, reuses an inactive instance of the same prefab before
	/// instantiating a new one, and broadcasts OnSpawned and OnDespawned. TargetTracker and AILook
	/// rescan tagged objects within range on each Tick: the tracker reports objects that left its
	/// range, and AILook tells its parent chain to start shooting or to idle.
	/// </summary>
	public static class CrossPlatformInputManager
	{
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		public static float GetAxis(string name) => axes.TryGetValue(name, out var value) ? value : 0;
		public static void SetAxis(string name, float value) => axes[name] = value;
	}
}

namespace PathologicalGames
{
	public static class PoolManager
	{
		public static readonly Dictionary<string, SpawnPool> Pools = new Dictionary<string, SpawnPool>();
	}

	public class SpawnPool : MonoBehaviour
	{
		public string poolName;
		readonly List<(GameObject prefab, GameObject instance)> instances = new List<(GameObject, GameObject)>();

		void Awake() => PoolManager.Pools[poolName] = this;

		public Transform Spawn(GameObject prefab, Vector3 position, Quaternion rotation)
		{
			var instance = instances.FirstOrDefault(i => i.prefab == prefab && i.instance && !i.instance.activeSelf).instance;
			if (instance == null)
			{
				instance = Instantiate(prefab, position, rotation);
				instances.Add((prefab, instance));
			}
			else
			{
				instance.transform.position = position;
				instance.transform.rotation = rotation;
				instance.SetActive(true);
			}
			instance.BroadcastMessage("OnSpawned");
			return instance.transform;
		}

		public void Despawn(Transform instance)
		{
			instance.gameObject.SetActive(false);
			instance.gameObject.BroadcastMessage("OnDespawned");
		}
	}

	public class Target
	{
		public readonly GameObject gameObject;
		public Target(GameObject gameObject) { this.gameObject = gameObject; }
		public override string ToString() => gameObject.name;
	}

	public delegate void OnNotDetectedDelegate(TargetTracker source, Target target);

	/// <summary>Detects the active objects with its tag within range each frame.</summary>
	public class TargetTracker : MonoBehaviour
	{
		public float range = 10;
		public string targetTag = "Enemy";
		OnNotDetectedDelegate onNotDetected;
		List<GameObject> detected = new List<GameObject>();

		public void AddOnNotDetectedDelegate(OnNotDetectedDelegate del) => onNotDetected += del;
		public void RemoveOnNotDetectedDelegate(OnNotDetectedDelegate del) => onNotDetected -= del;

		internal override void Tick()
		{
			var now = GameObject.FindGameObjectsWithTag(targetTag)
				.Where(g => Vector3.Distance(g.transform.position, transform.position) <= range).ToList();
			foreach (var lost in detected.Where(g => !now.Contains(g)))
				onNotDetected?.Invoke(this, new Target(lost));
			detected = now;
		}
	}
}

namespace HWRWeaponSystem
{
	/// <summary>Keeps the target it is given while it is active and tagged, else takes the nearest tagged object in reach.</summary>
	public class AILook : MonoBehaviour
	{
		public GameObject target;
		public string TargetTag = "Enemy";
		public float Distance = 15;
		GameObject lastTarget;

		internal override void Tick()
		{
			if (!(target && target.activeInHierarchy && target.tag == TargetTag))
				target = GameObject.FindGameObjectsWithTag(TargetTag)
					.Where(g => Vector3.Distance(g.transform.position, transform.position) <= Distance)
					.OrderBy(g => Vector3.Distance(g.transform.position, transform.position)).FirstOrDefault();
			string message = !lastTarget && target ? "StartShooting" : lastTarget && !target ? "Idle" : null;
			lastTarget = target;
			for (var t = transform; message != null && t != null; t = t.parent)
				t.gameObject.SendMessage(message);
		}
	}

	public class WeaponLauncher : MonoBehaviour
	{
		public int EnemyDamage;
		public bool is_attack;

		internal override void Tick()
		{
			if (!is_attack)
				return;
			is_attack = false;
			var target = GetComponent<AILook>().target;
			if (target)
				target.SendMessage("ApplyDamage", EnemyDamage);
		}
	}
}

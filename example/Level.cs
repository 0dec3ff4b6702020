// The host's part: builds the battle level's scene in code, as the Unity scene would hold it.
using System.Collections.Generic;
using HWRWeaponSystem;
using PathologicalGames;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

public static class Level
{
	/// <summary>
	/// Every object starts as a root; when a parent is given it is moved under that parent before
	/// the position is set, so x, y and z are local to it, and the active flag is applied last.
	/// </summary>
	static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0, bool active = true)
	{
		var go = new GameObject(name);
		if (parent != null)
			go.transform.parent = parent.transform;
		go.transform.localPosition = new Vector3(x, y, z);
		go.SetActive(active);
		return go;
	}

	static Text Label(string name, GameObject parent)
	{
		return Make(name, parent).AddComponent<Text>();
	}

	/// <summary>
	/// Each string in texts becomes a child Text named by that string, in the given order, so a
	/// shop button made with Price and Name gets those labels as its children 0 and 1.
	/// </summary>
	static Button Press(string name, GameObject parent, bool active = true, bool interactable = true, params string[] texts)
	{
		var button = Make(name, parent, active: active).AddComponent<Button>();
		button.interactable = interactable;
		foreach (var text in texts)
			Label(text, button.gameObject);
		return button;
	}

	/// <summary>
	/// The box is centred on the object; a pair of boxes raises trigger messages only when at least
	/// one of the two is a trigger.
	/// </summary>
	static BoxCollider Box(GameObject go, float x, float y, float z, bool trigger = false)
	{
		var box = go.AddComponent<BoxCollider>();
		box.size = new Vector3(x, y, z);
		box.isTrigger = trigger;
		return box;
	}

	/// <summary>
	/// Each event pairs a time in seconds into the clip with the name of the message sent to the
	/// object when play passes that time; the array is copied into a fresh list.
	/// </summary>
	static AnimationClip Clip(string name, float length, bool loop, params (float, string)[] events)
	{
		return new AnimationClip { name = name, length = length, loop = loop, events = new List<(float, string)>(events) };
	}

	/// <summary>A menu whose child 2 holds the buttons, with a gold text and a cancel button that also hides it.</summary>
	static GameObject Menu(string name, GameObject canvas, out Text gold, out Button cancel, string buttons)
	{
		// Children are made in the order Gold, Cancel, then the button container, and that order
		// is what puts the container at index 2, so adding a child ahead of it would break every
		// GetChild(2) call below.
		var menu = Make(name, canvas, active: false);
		gold = Label("Gold", menu);
		cancel = Press("Cancel", menu);
		// The lambda closes over this menu, so each cancel button hides only its own menu.
		cancel.onClick.AddListener(() => menu.SetActive(false));
		Make(buttons, menu);
		return menu;
	}

	/// <summary>
	/// Build expects a freshly reset engine that has not started: components added here get no
	/// Awake until the first frame, by which time every field assigned below is in place.
	/// </summary>
	public static void Build()
	{
		// The three managers come first because later steps hook pop-up buttons to GameMechanics
		// methods and hand the end screens to GameManager.
		var gameManager = Make("GameManager").AddComponent<GameManager>();
		var mechanics = Make("GameMechanics").AddComponent<GameMechanics>();
		var level = Make("LevelManager").AddComponent<LevelManager>();

		// Zombies enter from two points 30 units ahead of the gate and 6 units apart.
		var zombieSpawns = Make("ZombieSpawns");
		Make("Spawn0", zombieSpawns, -3, 0, 30);
		Make("Spawn1", zombieSpawns, 3, 0, 30);

		var canvasObject = Make("Canvas");
		var canvas = canvasObject.AddComponent<CanvasGroup>();
		var coins = Label("Coins", canvasObject);
		var waveScreen = Make("WaveScreen", canvasObject);
		var waveCall = Press("WaveCall", waveScreen);
		var waveTimer = Label("WaveTimer", waveScreen);
		var waveCount = Label("WaveCount", canvasObject);
		var waveCleared = Make("WaveCleared", canvasObject, active: false);
		var gateHealth = Label("GateHealth", canvasObject);
		var soldierMenu = Menu("BuySoldierMenu", canvasObject, out var soldierGold, out var soldierCancel, "Buttons");
		// Five soldier buttons named 0 to 4, the same indexes GameMeta uses for its five soldiers;
		// each starts non-interactable with Price and Name labels.
		for (int i = 0; i < 5; i++)
			Press(i.ToString(), soldierMenu.transform.GetChild(2).gameObject, interactable: false, texts: new[] { "Price", "Name" });
		var barrierMenu = Menu("BuyBarrierMenu", canvasObject, out var barrierGold, out var barrierCancel, "Buttons");
		Press("Barrier", barrierMenu.transform.GetChild(2).gameObject, interactable: false, texts: new[] { "Price", "Name" });
		var upgradeButton = Press("UpgradeButton", canvasObject, active: false);
		var upgradeScreen = Menu("UpgradeScreen", canvasObject, out var upgradeGold, out var upgradeCancel, "Levels");
		// Upgrade buttons are named 1 to 4 to match GameMeta's upgrade levels; level 0 is the
		// purchase, so it has no button here.
		for (int i = 1; i <= 4; i++)
			Press(i.ToString(), upgradeScreen.transform.GetChild(2).gameObject, interactable: false, texts: new[] { "Price", "Health", "Damage", "Speed" });
		// Three hidden pop-up buttons, each calling one GameMechanics method when pressed.
		Press("BarrelPopUp", canvasObject, active: false).onClick.AddListener(mechanics.Explosive_Barrel);
		Press("CutterPopUp", canvasObject, active: false).onClick.AddListener(mechanics.WallCutter);
		Press("HealthPopUp", canvasObject, active: false).onClick.AddListener(mechanics.Full_Health);
		gameManager.LevelComplete = Make("LevelComplete", canvasObject, active: false);
		gameManager.LevelFailed = Make("LevelFailed", canvasObject, active: false);

		var gate = Make("Gate");
		var objective = gate.AddComponent<MainObjective>();
		Make("Model", gate).AddComponent<MeshRenderer>();
		objective.health = 100;
		objective.Damage_Distance = 2;
		objective.Healths = gateHealth;
		objective.broken_wall = Make("BrokenGate", active: false);
		// A trigger box 8 wide and 2 deep sits 2 units in front of the gate, on the side facing
		// the zombie spawns at z 30.
		var gateTrigger = Make("GateTrigger", null, 0, 0, 2);
		Box(gateTrigger, 8, 2, 2, true);
		gateTrigger.AddComponent<ChangeBool>();
		var victoryPoint = Make("VictoryPoint", null, 0, 0, -10);

		// Prefabs is inactive, so the templates under it never run; Instantiate clones them
		// without a parent, so a clone whose own flag is set comes out active.
		var prefabs = Make("Prefabs", active: false);
		var zombie = Make("Zombie", prefabs);
		zombie.layer = 10;
		var zombieAI = zombie.AddComponent<ZombieAI>();
		zombieAI.health = 30;
		zombieAI.speed = 3;
		zombieAI.Range = 4;
		Box(zombie, 1, 2, 1);
		zombie.AddComponent<NavMeshAgent>();
		// Run sends FootL and FootR at a quarter and three quarters of each one-second loop,
		// Attack sends HitEnemy halfway through each loop, and the non-looping Dead clip sends
		// Destroy at its end, 1.5 seconds in.
		zombie.AddComponent<Animator>().clips = new List<AnimationClip> {
			Clip("Run", 1, true, (0.25f, "FootL"), (0.75f, "FootR")),
			Clip("Attack", 1, true, (0.5f, "HitEnemy")),
			Clip("Dead", 1.5f, false, (1.5f, "Destroy")) };
		Make("Marker", zombie, 0, 2, 0, false);

		var players = new List<GameObject>();
		// Soldier0 to Soldier4 are added to players in index order, so the list lines up with
		// GameMeta's character numbers.
		for (int i = 0; i < 5; i++)
		{
			var soldier = Make("Soldier" + i, prefabs);
			var soldierAI = soldier.AddComponent<SoldierAI>();
			Box(soldier, 1, 2, 1);
			soldier.AddComponent<NavMeshAgent>();
			// Each looping one-second Attack sends ThrowProjectile at 0.4 seconds and SpearActive
			// at 0.8 seconds.
			soldier.AddComponent<Animator>().clips = new List<AnimationClip> {
				Clip("Attack", 1, true, (0.4f, "ThrowProjectile"), (0.8f, "SpearActive")),
				Clip("Idle", 1, true) };
			soldierAI.Spear = Make("Spear", soldier, 0, 1, 0);
			var weapon = Make("Weapon", soldier, 0, 1, 0);
			weapon.AddComponent<AILook>();
			weapon.AddComponent<WeaponLauncher>();
			players.Add(soldier);
		}
		// The barrier template is added last, at index 5, matching GameMeta's last character; its
		// BrokenWall also sits under the inactive Prefabs root.
		var barrier = Make("Barrier", prefabs);
		var barrierScript = barrier.AddComponent<Barrier>();
		barrierScript.health = 50;
		barrierScript.Damage_Distance = 2;
		barrierScript.broken_wall = Make("BrokenWall", prefabs);
		Box(barrier, 3, 2, 1);
		players.Add(barrier);

		var playerSpawns = Make("PlayerSpawns");
		objective.SpawnPoints = playerSpawns;
		var spawnSprite = new Sprite { name = "Spawn" };
		var openSprite = new Sprite { name = "SpawnOpen" };
		// SpawnA and SpawnB open the soldier menu and SpawnC the barrier menu; each manager gets
		// its menu's button container (child 2), the open sprite and green, while the pad itself
		// shows the plain Spawn sprite.
		foreach (var (name, x, z, menu) in new[] { ("SpawnA", -5f, 5f, soldierMenu), ("SpawnB", 5f, 5f, soldierMenu), ("SpawnC", 0f, 10f, barrierMenu) })
		{
			var spawn = Make(name, playerSpawns, x, 0, z);
			spawn.AddComponent<SpriteRenderer>().sprite = spawnSprite;
			Box(spawn, 2, 1, 2);
			var manager = spawn.AddComponent<SpawnManager>();
			manager.BuySoldier = menu;
			manager.Spawn_Buttons = menu.transform.GetChild(2).gameObject;
			manager.spr = openSprite;
			manager.Clr = new Color(0, 1, 0);
		}

		Make("WD").AddComponent<SpawnPool>().poolName = "WD";
		// Barrels sit at x -2, 0 and 2, 4 units up; their bodies are kinematic, so they stay at
		// that height instead of falling.
		var barrels = Make("Barrels", null, 0, 4, 12);
		for (int i = 0; i < 3; i++)
		{
			var barrel = Make("Barrel" + i, barrels, i * 2 - 2, 0, 0);
			barrel.AddComponent<Rigidbody>().isKinematic = true;
			Box(barrel, 3, 3, 3, true);
			barrel.AddComponent<ColliderTrigger>();
		}
		var cutter = Make("WallCutter", null, -8, 0, 15);
		// The clip slides the cutter 16 units along x over 2 seconds from wherever it is when
		// played: from x -8 it ends at x 8, and it does not loop.
		var sweep = Clip("Wall_Cutter", 2, false);
		sweep.move = new Vector3(16, 0, 0);
		cutter.AddComponent<Animator>().clips.Add(sweep);
		Box(cutter, 1, 2, 4, true);
		cutter.AddComponent<TriggerEnter>();

		var mainCamera = Make("MainCamera", null, 0, 20, -25);
		var cameraMovement = mainCamera.AddComponent<CameraMovement>();
		cameraMovement.StartPos = Make("CameraStart", null, 0, 15, -18).transform;
		cameraMovement.MoveSpeed = 10;
		cameraMovement.RotateSpeed = 30;
		(cameraMovement.xMinLimit, cameraMovement.xMaxLimit, cameraMovement.yMinLimit) = (-30, 30, 5);
		(cameraMovement.yMaxLimit, cameraMovement.zMinLimit, cameraMovement.zMaxLimit) = (40, -40, 40);
		cameraMovement.shakeDuration = 1;
		var cameraWavePos = Make("CameraWavePos", null, 0, 12, -12);

		var placement = Make("PlacementCamera", null, 0, 30, -10).AddComponent<PlacementCamera>();
		placement.StartPos = Make("StartPos", null, 0, 25, -5).transform;
		placement.FixPos = Make("FixPos", null, 0, 40, 0).transform;
		placement.MoveSpeed = 10;
		placement.totaltime = 3;
		(placement.xMinLimit, placement.xMaxLimit, placement.yMinLimit) = (-20, 20, 10);
		(placement.yMaxLimit, placement.zMinLimit, placement.zMaxLimit) = (40, -30, 10);

		// Program's press command refuses any button under a CanvasGroup whose interactable is
		// off, and the group handed over here is the one on the UI's root canvas.
		var actionCamera = Make("ActionCamera", null, 0, 5, -5).AddComponent<ActionCamera>();
		actionCamera.MainCameraObj = mainCamera;
		actionCamera.PlayerControls = canvas;
		actionCamera.ActionObj = actionCamera.gameObject;

		var traffic = Make("Traffic", null, 40, 0, 0);
		traffic.AddComponent<CityTrafficManager>();
		// Waypoints are children of Traffic at x 40, so these offsets put them at world (40, 0,
		// 20), (40, 0, -20) and (60, 0, 0).
		foreach (var (x, z) in new[] { (0f, 20f), (0f, -20f), (20f, 0f) })
		{
			var waypoint = Make("WayPoint", traffic, x, 0, z);
			Box(waypoint, 2, 2, 2, true);
			waypoint.AddComponent<NextTargetAssign>();
		}
		// The car starts on the Traffic object's position, with an agent speed of 8.
		var car = Make("Car", null, 40, 0, 0);
		car.layer = 9;
		car.AddComponent<NavMeshAgent>().speed = 8;
		Box(car, 1, 1, 1);
		car.AddComponent<CityTrafficAI>();

		// The tracker sits at z 27 with range 6, just short of the zombie spawns at z 30.
		var tracker = Make("Tracker", null, 0, 0, 27);
		tracker.AddComponent<TargetTracker>().range = 6;
		tracker.AddComponent<DemoAreaTargetTrackerOnNotDetected>();

		// Six entries, the five soldiers then the barrier, in GameMeta's character order.
		mechanics.PlayerPrefabs = players.ToArray();
		mechanics.LevelCompletionCoins = new[] { 500 };
		mechanics.Victory_target = victoryPoint;
		mechanics.UpgradeScreen = upgradeScreen;
		mechanics.UpgradeButton = upgradeButton.gameObject;
		mechanics.WaveCleared = waveCleared;
		mechanics.UpgradeSprites = new Sprite[0];
		(mechanics.Player_Cancel, mechanics.Upgrade_Cancel, mechanics.Barrier_Cancel) = (soldierCancel, upgradeCancel, barrierCancel);
		(mechanics.Soldier_Gold, mechanics.Barrier_Gold, mechanics.Upgrade_Gold) = (soldierGold, barrierGold, upgradeGold);
		mechanics.Coin = coins;
		// These lists start empty rather than null, so code that reads them before adding gets no
		// entries.
		mechanics.Spawns = new List<Transform>();
		mechanics.Zombie = new List<Transform>();
		mechanics.Soldier = new List<Transform>();
		mechanics.Ground = new List<Transform>();
		mechanics.Player_Spawns = new List<GameObject>();
		mechanics.MainObjective = gate.transform;
		mechanics.Wall_Cutter = cutter;
		mechanics.Barrel = barrels;

		// Three waves of three zombies each, all from the one zombie template, with ZombieSpawns
		// as the spawn parent.
		level.Spawns = zombieSpawns;
		level.Zombies = new[] { zombie };
		level.WaveCount = 3;
		level.ZombiePerWave = 3;
		level.Zombie_Max_Respawn_Time = 1;
		level.MainObjective = gate;
		level.WaveScreen = waveScreen;
		level.WaveCall = waveCall;
		level.WaveTimerText = waveTimer;
		level.WaveCountText = waveCount;
		level.Camera_Transform = cameraWavePos;
		level.Camera = mainCamera;
	}
}

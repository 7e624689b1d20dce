// The start: does the engine's part for the game's scripts. It builds one level in code, as a scene
// would hold it, runs the stand-in engine's loop, then has the console open its menu and quit.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Program {

	/// <summary>
	/// Sets the parent before the position, so position is taken as a world point: the parent
	/// setter keeps the child in place, then the position setter converts through the parent.
	/// Obj("Nav0", nav.transform, (-8,0,-8)) ends at (-8,0,-8) in the world.
	/// </summary>
	static GameObject Obj(string name, Transform parent, Vector3 position) {
		GameObject obj = new GameObject(name);
		obj.transform.parent = parent;
		obj.transform.position = position;
		return obj;
	}

	/// <summary>
	/// The collider goes on before T, so T finds it from its first message; the loop raises
	/// OnTriggerEnter only for a pair in which at least one collider is a trigger.
	/// </summary>
	static T Box<T>(GameObject obj, bool isTrigger) where T : Component {
		obj.AddComponent<Collider>().isTrigger = isTrigger;
		return obj.AddComponent<T>();
	}

	public static void Main() {
		using ReportReceiver receiver = new ReportReceiver();
		Application.platform = RuntimePlatform.Android;

		// The managers, built inactive and switched on once set, as a loaded scene is.
		GameObject managers = new GameObject("Managers");
		managers.SetActive(false);
		GameManager gameManager = managers.AddComponent<GameManager>();
		managers.AddComponent<AIManager>();
		managers.AddComponent<AnalyticsManager>().reportUrl = receiver.url;
		MenuManager menuManager = managers.AddComponent<MenuManager>();
		menuManager.levels = new[] { new MenuManager.Level { levelName = "Arena 01" } };
		managers.AddComponent<GameTypeController>().gameTypes = new[] { new GameTypeController.GameType { name = "Deathmatch" } };
		managers.AddComponent<PlayerManager>();
		managers.AddComponent<ControllerManager>();
		managers.AddComponent<WeaponManager>();
		managers.AddComponent<OUYAManager>();
		// Activation is where each Manager's Awake runs Managers.Register, so the Managers
		// properties return these components from here on.
		managers.SetActive(true);

		GameObject cam = Obj("Camera", null, new Vector3(0, 20, -20));
		cam.AddComponent<Camera>();
		cam.AddComponent<CameraOverscan>();

		GameObject level = new GameObject("Level");
		// Kept inactive until every fighter, pickup and spawner is under it: SceneControl.Start,
		// on the first frame after activation, collects characters just once with
		// GetComponentsInChildren.
		level.SetActive(false);
		level.AddComponent<SceneControl>();

		// Four corners of a square, each joined to its two neighbours.
		AINavNetwork nav = Obj("NavNetwork", level.transform, Vector3.zero).AddComponent<AINavNetwork>();
		Vector3[] corners = { new Vector3(-8, 0, -8), new Vector3(8, 0, -8), new Vector3(8, 0, 8), new Vector3(-8, 0, 8) };
		nav.navPoints = new NavPoint[4];
		for(int i = 0; i < 4; i++) {
			nav.navPoints[i] = new NavPoint { trans = Obj("Nav" + i, nav.transform, corners[i]).transform };
		}
		for(int i = 0; i < 4; i++) {
			// (i + 1) % 4 is the next corner and (i + 3) % 4 the previous one without going below
			// 0: Nav0 links to Nav1 and Nav3, Nav3 to Nav0 and Nav2.
			nav.navPoints[i].connections = new[] { nav.navPoints[(i + 1) % 4].trans, nav.navPoints[(i + 3) % 4].trans };
		}

		GameObject wall = Obj("Wall", level.transform, new Vector3(0, 0.5f, 0));
		wall.layer = LayerMask.NameToLayer("Scenery");
		// Not a trigger, and the fighters' colliders aren't either, so the loop sends no trigger
		// messages for the wall and a fighter.
		wall.AddComponent<Collider>().size = new Vector3(4, 2, 4);

		List<Character> fighters = new List<Character>();
		string[] names = { "Red", "Green", "Blue" };
		for(int i = 0; i < names.Length; i++) {
			// Halfway to three of the corners: Red at (-4,0,-4), Green at (4,0,-4), Blue at
			// (4,0,4); the boss takes the fourth, (-4,0,4).
			GameObject obj = Obj(names[i], level.transform, corners[i] * 0.5f);
			obj.tag = "Player";
			// A solid collider, so a fighter raises OnTriggerEnter on touching the trigger
			// colliders of pickups and balls, and never on touching another fighter.
			Character character = Box<Character>(obj, false);
			character.characterName = names[i];
			Weapon weapon = Obj("Gun", obj.transform, obj.transform.position).AddComponent<Weapon>();
			weapon.maxRange = 7;
			weapon.ammo = 40;
			character.weapons.Add(weapon);
			fighters.Add(character);
		}

		// The rocket, explosion and ball prefabs get no messages from the loop until they are
		// instantiated.
		GameObject rocketPrefab = EngineLoop.Prefab("Rocket");
		rocketPrefab.AddComponent<HomingRocket>();
		GameObject boss = Obj("Beholder", level.transform, new Vector3(-4, 0, 4));
		Character bossCharacter = boss.AddComponent<Character>();
		bossCharacter.characterName = "Beholder";
		// A level boss gets an AI in SceneControl.Start whatever aiPlayers says.
		bossCharacter.levelBoss = true;
		bossCharacter.startHealth = 300;
		bossCharacter.moveSpeed = 2;
		boss.AddComponent<Rigidbody>();
		Beholder beholder = boss.AddComponent<Beholder>();
		beholder.maxFireRate = 2;
		beholder.projectilePrefabObj = rocketPrefab;
		beholder.eyeballTrans = Obj("Eye", boss.transform, boss.transform.position + Vector3.up).transform;
		// Offsets from the boss at (-4,0,4): the eye is at (-4,1,4), Spawn1 at (-5,1,4), Spawn2 at
		// (-4,2,4), Spawn3 at (-3,1,4).
		beholder.rocketSpawn_1 = Obj("Spawn1", boss.transform, boss.transform.position + new Vector3(-1, 1, 0)).transform;
		beholder.rocketSpawn_2 = Obj("Spawn2", boss.transform, boss.transform.position + new Vector3(0, 2, 0)).transform;
		beholder.rocketSpawn_3 = Obj("Spawn3", boss.transform, boss.transform.position + new Vector3(1, 1, 0)).transform;

		GameObject effectPrefab = EngineLoop.Prefab("Explosion");
		effectPrefab.AddComponent<ParticleSystem>().startLifetime = 0.5f;
		effectPrefab.AddComponent<ParticleAutoDestruct>();
		GameObject ballPrefab = EngineLoop.Prefab("Ball");
		BallExploder ball = Box<BallExploder>(ballPrefab, true);
		ball.damage = 15;
		ball.maxExistTime = 3;
		ball.explodeObjs = new[] { effectPrefab };
		BallExploderSpawner spawner = Obj("BallSpawner", level.transform, new Vector3(8, 0, -4)).AddComponent<BallExploderSpawner>();
		spawner.ballPrefab = ballPrefab;
		spawner.respawnTime = 1;

		List<Pickup> pickups = new List<Pickup>();
		foreach(PickupType type in Enum.GetValues(typeof(PickupType))) {
			// (int)type picks the corner, so PickupType must have at most four values; health lies
			// at (-6,0,-6), speed at (6,0,-6), ammo at (6,0,6), scale at (-6,0,6).
			Pickup pickup = Box<Pickup>(Obj("Pickup " + type, level.transform, corners[(int)type] * 0.75f), true);
			pickup.type = type;
			pickup.healthAmount = 25;
			pickup.activeTime = 3;
			pickups.Add(pickup);
		}

		// The next frame sends Start to SceneControl and to every script in the level.
		level.SetActive(true);

		Console.WriteLine("Level '" + menuManager.levels[0].levelName + "' with " + fighters.Count + " fighters and a boss; reports go to " + receiver.url);
		// Each pass runs one second of frames, Mathf.RoundToInt(1 / Time.deltaTime) of them, then
		// prints every character's state.
		for(int second = 1; second <= 8; second++) {
			EngineLoop.Run(1);
			Console.WriteLine("-- " + second + " s");
			// sceneControl and its characters list are set by SceneControl.Start during the first
			// frame, so they are read only after a Run.
			foreach(Character character in gameManager.sceneControl.characters) {
				CharacterAI ai = character.ai;
				// A character with no AI prints "no AI"; an attacking AI with a target prints
				// firing or aiming by the character's firing bit; anything else prints its target
				// nav point, or - when it has none.
				string doing = ai == null ? "no AI" : ai.state == AiState.attacking && ai.attackTarget != null
					? (character.GetCharacterState(PlayerState.firing) ? "firing at " : "aiming at ") + ai.attackTarget.characterName
					: "running to " + (ai.targetNavPoint == null ? "-" : ai.targetNavPoint.trans.name);
				Console.WriteLine(string.Format("   {0,-8} at {1}  health {2,5:f1}  {3}", character.characterName, character.transform.position, character.health, doing));
			}
			Console.WriteLine("   balls in play: " + Object.FindObjectsOfType(typeof(BallExploder)).Length
				+ "   rockets flying: " + Object.FindObjectsOfType(typeof(HomingRocket)).Length
				+ "   pickups:" + string.Concat(pickups.ConvertAll(p => " " + p.type + (p == null ? " used," : p.IsTriggered() ? " held by " + p.GetTargetCharacter().characterName + "," : " lying,"))));
		}

		Console.WriteLine("-- the console menu appears, then the console quits the game");
		// Each call reaches only the listeners registered with OuyaSDK at that moment, in the
		// order they registered.
		OuyaSDK.Pause();
		OuyaSDK.Resume();
		OuyaSDK.MenuAppearing();
		Application.Quit();
		// Five seconds is an upper bound: Run checks hasQuit before every frame and stops once it
		// is set.
		EngineLoop.Run(5);
		Console.WriteLine("quit: " + EngineLoop.hasQuit + " at " + Time.time.ToString("f2") + " s");

		// Returns once two reports have arrived or after 5000 ms, with however many came, possibly
		// fewer.
		foreach(string report in receiver.Wait(2, 5000)) {
			Console.WriteLine("report received: " + report);
		}
	}
}

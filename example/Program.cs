/*
 * Reads player moves from standard input and plays each one on a scene that Load builds. Play
 * splits a line into words, dispatches on the first, and turns the move into the calls the engine
 * would make: trigger messages to both objects, button clicks, Update frames or direct field
 * writes. Find and Active look objects up by name in the shared GameObject.scene, so a move only
 * works once a level is loaded. Show and Format print an object's public component fields. An
 * exception from a move is printed as an error line, and after every move the game status is
 * printed once a GameManager has run Awake.
 */
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using HWRWeaponSystem;
using ThirdPersonCamera;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does the engine's part: builds a level's scene, wired as the Inspector would, and plays the player's moves
/// read from standard input, one a line.
/// </summary>
public static class Program {
	public static void Main() {
		string line;
		// Stops only at the end of input, when ReadLine returns null.
		while ((line = Console.ReadLine()) != null)
			Play(line);
	}

	public static void Play(string line) {
		// Removing empty entries means repeated spaces give no empty words, and a blank line
		// leaves nothing to play.
		string[] word = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (word.Length == 0)
			return;
		// A missing word raises an index error and a malformed number a format error; both land in
		// the catch below and are printed, so one bad move does not end the run.
		try {
			switch (word[0]) {
				case "level": Load(int.Parse(word[1])); break;
				case "enter": Touch(word[1], word[2], "OnTriggerEnter"); break;
				case "exit": Touch(word[1], word[2], "OnTriggerExit"); break;
				// A Button wins: its listeners run. An object without one gets OnMouseDown
				// instead, as a collider click would send.
				case "click":
					GameObject clicked = Active(word[1]);
					Button button = clicked.GetComponent<Button>();
					if (button != null)
						button.onClick.Invoke();
					else
						clicked.SendMessage("OnMouseDown");
					break;
				// The optional fourth word is passed as the only argument, so "call Robot
				// UpdateParts 1" runs UpdateParts(1). Without it the value is null and the method
				// gets no arguments.
				case "call": Active(word[1]).SendMessage(word[2], word.Length > 3 ? int.Parse(word[3]) : null); break;
				// Sets the position directly, with no physics in between.
				case "move": Find(word[1]).transform.position = new Vector3(float.Parse(word[2]), float.Parse(word[3]), float.Parse(word[4])); break;
				case "throttle": Find("HelicopterWithRope").GetComponent<HelicopterController>()._engineForce = float.Parse(word[1]); break;
				case "frames":
					// Each frame sends Update to every object active at its turn. The ToArray
					// snapshot keeps objects created during a frame out of that frame. Since Load
					// fixes deltaTime at 1/60, "frames 60" is one second.
					for (int i = int.Parse(word[1]); i > 0; i--)
						foreach (GameObject g in GameObject.scene.ToArray())
							if (g.activeInHierarchy)
								g.SendMessage("Update");
					break;
				case "show": Show(Find(word[1])); break;
				default: throw new ArgumentException("unknown move " + word[0]);
			}
		}
		catch (Exception e) {
			Console.WriteLine("error: " + e.Message);
		}
		// Runs after errors too, so every move prints the status.
		if (GameManager.Instance != null)
			Console.WriteLine("GameStatus " + GameManager.Instance.GameStatus + ", tasks done " + GameManager.Instance.TasksDone);
	}

	/// <summary>
	/// Returns the first object with that name, inactive ones included.
	/// </summary>
	public static GameObject Find(string name) => GameObject.scene.FirstOrDefault(g => g.name == name) ?? throw new ArgumentException("no object " + name);

	static GameObject Active(string name) {
		GameObject g = Find(name);
		// Rejects an object that is inactive itself or through any parent.
		return g.activeInHierarchy ? g : throw new ArgumentException(name + " is not active");
	}

	static Collider Body(GameObject g) => g.GetComponent<Collider>() ?? throw new ArgumentException(g.name + " has no Collider");

	/// <summary>
	/// Both objects are checked for being active and having a Collider before any message is sent,
	/// so a failing move sends nothing. Each side receives the other's collider, as in a trigger
	/// pair.
	/// </summary>
	static void Touch(string first, string second, string message) {
		GameObject a = Active(first), b = Active(second);
		Collider colliderA = Body(a), colliderB = Body(b);
		a.SendMessage(message, colliderB);
		b.SendMessage(message, colliderA);
	}

	static void Show(GameObject g) {
		Console.WriteLine(g.name + ": active " + g.activeSelf + ", tag " + g.tag + ", layer " + g.layer);
		foreach (Component c in g.components) {
			// Lists only public instance fields, not properties, so activeSelf or name do not
			// appear here.
			var values = c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance).Select(f => f.Name + " " + Format(f.GetValue(c)));
			Console.WriteLine("  " + c.GetType().Name + ": " + string.Join(", ", values));
		}
	}

	/// <summary>
	/// The string case must come before IEnumerable, since a string is enumerable. Engine objects
	/// print by name, so references read as object names.
	/// </summary>
	static string Format(object value) => value switch {
		null => "none",
		UnityEngine.Object o => o.name,
		string s => s,
		IEnumerable e => "[" + string.Join(", ", e.Cast<object>().Select(Format)) + "]",
		_ => value.ToString()
	};

	static GameObject New(string name, params Type[] components) {
		GameObject g = new GameObject(name);
		foreach (Type type in components)
			g.AddComponent(type);
		return g;
	}

	/// <summary>
	/// Names count from 1: Many("Control", 3, ...) gives Control1, Control2 and Control3.
	/// </summary>
	static GameObject[] Many(string name, int count, params Type[] components) => Enumerable.Range(1, count).Select(i => New(name + i, components)).ToArray();

	/// <summary>
	/// Loads a fresh scene for the level, then sends Awake and Start to every object, in the engine's order.
	/// </summary>
	public static void Load(int level) {
		// Drops the previous level's objects. GameManager.Instance keeps pointing at the old
		// manager until the new one's Awake below.
		GameObject.scene.Clear();
		Time.deltaTime = 1 / 60f;
		GameObject manager = New("GameManager", typeof(GameManager), typeof(GSF_GameController), typeof(bl_MiniMap), typeof(Fader));
		manager.GetComponent<GameManager>().CurrentLevel = level;
		// Indexed by CurrentLevel - 1, so levels 1 and 2 need three tasks and levels 3 to 10 need
		// one.
		manager.GetComponent<GameManager>().LevelTasks = new[] { 3, 3, 1, 1, 1, 1, 1, 1, 1, 1 };
		// Two seconds, which is 120 frames at the deltaTime above.
		manager.GetComponent<GSF_GameController>().GameLooseDelay = 2;

		GameObject heli = New("HelicopterWithRope", typeof(GamePlay), typeof(Animator), typeof(HelicopterController), typeof(Collider));
		New("HeliSound", typeof(AudioSource), typeof(HeliSounds)).transform.parent = heli.transform;
		GameObject robot = New("Robot", typeof(GamePlay), typeof(Animator), typeof(Rigidbody), typeof(Collider));
		heli.tag = robot.tag = "Player";
		GameObject gun = New("Gun");
		// Parented to the robot, so the gun is active only while the robot is.
		gun.transform.parent = robot.transform;

		GameObject actionButton = New("ActionButton", typeof(Button)), attackButton = New("AttackButton", typeof(Button));
		attackButton.GetComponent<Button>().onClick.AddListener(robot.GetComponent<GamePlay>().Attacking);
		GameObject[] otherControls = Many("Control", 3, typeof(CanvasGroup));
		GameObject heliControls = New("HeliControls", typeof(CanvasGroup));
		CanvasGroup heliGroup = heliControls.GetComponent<CanvasGroup>();
		heliGroup.alpha = 0;
		heliGroup.interactable = heliGroup.blocksRaycasts = false;
		GameObject[] meshes = Many("RobotMesh", 2, typeof(SkinnedMeshRenderer), typeof(Rigidbody));
		GameObject[] upgrades = Many("Upgrade", 3), flares = Many("Flare", 2);
		GameObject heliCamera = New("HeliCamera"), rope = New("Rope"), hangingRobot = New("HangingRobot"), garage = New("Garage");
		GameObject environment = New("Environment"), robotCamera = New("RobotCamera", typeof(CameraController));
		GameObject dummyRobot = New("DummyRobot"), terrain = New("Terrain"), upgradeControls = New("UpgradeControls");
		// These start inactive, and the level's scripts switch them on.
		foreach (GameObject hidden in flares.Concat(new[] { actionButton, attackButton, heliCamera, rope, hangingRobot, garage }))
			hidden.SetActive(false);
		// Both GamePlay components share one set of references. Note that robot is the
		// HangingRobot and robot2 is the player's Robot.
		foreach (GamePlay play in new[] { heli.GetComponent<GamePlay>(), robot.GetComponent<GamePlay>() }) {
			play.ActionButton = actionButton;
			play.btnAttack = attackButton;
			play.Environment = environment;
			play.Garage = garage;
			play.otherControls = otherControls;
			play.helicopter = heli;
			play.helicopterControls = heliControls;
			play.helicopterCamera = heliCamera;
			play.rope = rope;
			play.robot = hangingRobot;
			play.robotCam = robotCamera;
			play.dummyRobot = dummyRobot;
			play.terrain = terrain;
			play.meshToOff = meshes;
			play.upgrades = upgrades;
			play.flares = flares;
			play.upgradeControls = upgradeControls;
			play.robot2 = robot;
		}

		foreach (string name in new[] { "Robot_enemy", "enemybike" }) {
			GameObject enemy = New(name, typeof(EnemyAI), typeof(WeaponLauncher), typeof(DamageManager), typeof(Animator), typeof(Collider));
			enemy.tag = "Enemy";
			EnemyAI ai = enemy.GetComponent<EnemyAI>();
			ai.Player = robot.transform;
			ai.Player_gun = gun;
			ai.Range = 5;
			ai.Weapon = enemy.GetComponent<WeaponLauncher>();
		}
		// Both enemies start 20 units from the robot, well outside Range 5.
		Find("Robot_enemy").transform.position = new Vector3(0, 0, 20);
		Find("enemybike").transform.position = new Vector3(20, 0, 0);

		New("Parking", typeof(bl_MiniMapItem), typeof(Collider)).tag = "Parking";
		New("FinishPoint", typeof(bl_MiniMapItem), typeof(Collider));
		GameObject bus = New("Bus", typeof(VehicleDestroy), typeof(Collider)), fire = New("Fire");
		bus.tag = "Bus";
		bus.GetComponent<VehicleDestroy>().Fire = fire;
		fire.SetActive(false);
		New("Water", typeof(WaterGameLoose), typeof(Collider));
		New("Missile", typeof(Collider)).layer = 9;
		New("Part", typeof(ArmRotation), typeof(Collider)).GetComponent<ArmRotation>().gameplay = robot.GetComponent<GamePlay>();

		// Every object gets Awake before any gets Start, each in creation order, so Start code can
		// rely on Instance fields such as GameManager.Instance. Inactive objects are included,
		// because SendMessage here does not check activity.
		foreach (string message in new[] { "Awake", "Start" })
			foreach (GameObject g in GameObject.scene.ToArray())
				g.SendMessage(message);
	}
}

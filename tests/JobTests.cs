/*
 * Drives Program.Play with move strings and then reads scene objects and GameManager state, so
 * each test goes through the same paths as a player's input. Play redirects Console output to a
 * StringWriter and returns it, which lets tests check error lines and Debug.Log reports. Every
 * test opens with a level move, which clears the shared scene. Because that scene,
 * GameManager.Instance and Console are process-wide statics, the assembly attribute turns off
 * parallel test runs.
 */
using System;
using System.IO;
using HWRWeaponSystem;
using ThirdPersonCamera;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays moves on the example's scene, as a player would, and reads the result back.
public class JobTests {
	static string Play(params string[] moves) {
		StringWriter output = new StringWriter();
		// Replaced on every call, so the returned text holds only these moves' output.
		Console.SetOut(output);
		foreach (string move in moves)
			Program.Play(move);
		return output.ToString();
	}

	static GameObject Find(string name) => Program.Find(name);
	static T Get<T>(string name) => Find(name).GetComponent<T>();
	/// <summary>
	/// The manager of the last loaded level, set by its Awake during the level move.
	/// </summary>
	static GameManager Game => GameManager.Instance;

	[Fact]
	public void LevelOneSetUp() {
		Play("level 1");
		Assert.True(Find("HelicopterWithRope").activeSelf);
		Assert.Equal(4f, Get<CameraController>("RobotCamera").desiredDistance);
		Assert.Equal(3f, Get<CameraController>("RobotCamera").offsetVector.y);
		Assert.False(Get<SkinnedMeshRenderer>("RobotMesh2").enabled);
		Assert.Equal(0.25f, Find("Robot").transform.localScale.x);
		Assert.False(Find("Control1").activeSelf);
		Assert.Same(Find("Robot"), Get<bl_MiniMap>("GameManager").m_Target);
	}

	[Fact]
	public void LevelTwoSetUp() {
		Play("level 2");
		Assert.False(Find("HelicopterWithRope").activeSelf || Find("HangingRobot").activeSelf || Find("Environment").activeSelf);
		Assert.True(Find("Garage").activeSelf);
		Assert.False(Find("Control1").activeSelf || Find("Control2").activeSelf);
		CanvasGroup last = Get<CanvasGroup>("Control3");
		Assert.True(Find("Control3").activeSelf && last.alpha == 0);
		Assert.False(last.interactable || last.blocksRaycasts);
		Assert.False(Find("Upgrade3").activeSelf);
		Assert.True(Find("Flare2").activeSelf);
		Assert.False(Get<Animator>("Robot").enabled);
		Assert.True(Get<Rigidbody>("Robot").drag == 50 && Get<Rigidbody>("Robot").angularDrag == 0);
	}

	[Theory]
	[InlineData(3, false)]
	[InlineData(11, true)]
	public void OtherLevelsHideHelicopterAndRobotUpToTen(int level, bool shown) {
		Play("level " + level);
		Assert.Equal(shown, Find("HelicopterWithRope").activeSelf);
	}

	[Fact]
	public void HelicopterPicksRobotAtParking() {
		Play("level 1", "enter HelicopterWithRope Parking");
		Assert.True(Get<bl_MiniMapItem>("Parking").iconHidden);
		Assert.True(Find("ActionButton").activeSelf);
		Play("click ActionButton");
		Assert.Equal(10, Find("Terrain").layer);
		Assert.False(Find("DummyRobot").activeSelf);
		Assert.True(Get<SkinnedMeshRenderer>("RobotMesh1").enabled);
		Assert.Equal(1f, Get<Rigidbody>("RobotMesh1").drag);
		// Fader adds up the durations of chained fades, and they total 1.3 seconds; compared to
		// three decimals.
		Assert.Equal(1.3f, Get<Fader>("GameManager").seconds, 3);
		Assert.True(Find("Rope").activeSelf && Find("HangingRobot").activeSelf);
		Assert.Equal(1, Game.TasksDone);
		Assert.False(Find("ActionButton").activeSelf);
		// The click clears the action's listeners, so a second click does nothing.
		Assert.Equal("0 listeners", Get<Button>("ActionButton").onClick.ToString());
	}

	[Fact]
	public void RobotGetsInHelicopterAtParking() {
		Play("level 1", "enter Robot Parking");
		Assert.True(Get<bl_MiniMapItem>("Parking").iconHidden);
		Play("click ActionButton");
		Assert.Same(Find("HelicopterWithRope"), Get<bl_MiniMap>("GameManager").m_Target);
		Assert.False(Find("Robot").activeSelf || Find("RobotCamera").activeSelf || Find("Control3").activeSelf);
		CanvasGroup controls = Get<CanvasGroup>("HeliControls");
		Assert.True(controls.alpha == 1 && controls.interactable && controls.blocksRaycasts);
		Assert.True(Find("HeliCamera").activeSelf);
		Assert.Equal(1, Game.TasksDone);
	}

	[Fact]
	public void LeavingParkingDropsTheAction() {
		Play("level 1", "enter HelicopterWithRope Parking", "exit HelicopterWithRope Parking");
		Assert.False(Find("ActionButton").activeSelf);
		// Invoking directly skips the active check in Program, which shows that leaving removed
		// the listener itself.
		Find("ActionButton").GetComponent<Button>().onClick.Invoke();
		Assert.Equal(0, Game.TasksDone);
	}

	[Fact]
	public void FinishPointCompletesATask() {
		Play("level 1", "enter HelicopterWithRope FinishPoint");
		Assert.True(Get<bl_MiniMapItem>("FinishPoint").iconHidden);
		Assert.Equal(1, Game.TasksDone);
	}

	[Fact]
	public void RobotFightsTheEnemyInItsTrigger() {
		Play("level 3", "enter Robot Robot_enemy");
		Assert.True(Find("AttackButton").activeSelf);
		Play("click AttackButton");
		Animator robot = Get<Animator>("Robot");
		// One attack takes the enemy from 100 to 97 HP.
		Assert.Equal(97, Get<DamageManager>("Robot_enemy").HP);
		Assert.Equal(1f, robot.layerWeights[1]);
		Assert.Contains(robot.lastTrigger, new[] { "PunchRight", "PunchLeft", "KickLeft" });
		Play("call Robot NotAttacking");
		Assert.Equal("Idle", robot.lastTrigger);
		Play("exit Robot Robot_enemy");
		Assert.False(Find("AttackButton").activeSelf);
		Play("call Robot Attacking");
		// After leaving the trigger, Attacking no longer deals damage: HP stays 97.
		Assert.Equal(97, Get<DamageManager>("Robot_enemy").HP);
	}

	[Fact]
	public void GarageUpgradeCompletesATaskEveryCall() {
		// Each call counts a task, even for the same part twice.
		Play("level 2", "call Robot UpdateParts 1", "call Robot UpdateParts 1");
		Assert.True(Find("Upgrade2").activeSelf);
		Assert.False(Find("Upgrade1").activeSelf);
		Assert.Equal(2, Game.TasksDone);
	}

	[Fact]
	public void ClickedPartHidesItselfOnce() {
		// The first click deactivates Part, so the second fails Active and prints the error that
		// Play returns.
		Assert.Contains("Part is not active", Play("level 3", "click Part", "click Part"));
		Assert.False(Find("Part").activeSelf);
		Assert.Equal(1, Game.TasksDone);
	}

	[Fact]
	public void EnemyInRangeFacesAndShootsThePlayer() {
		// Robot_enemy stands 4 units from the robot at the origin, inside Range 5.
		Play("level 3", "move Robot_enemy 0 0 -4", "frames 1");
		Assert.Equal(Quaternion.identity, Find("Gun").transform.rotation);
		Play("move enemybike 3 0 0", "frames 9");
		Assert.Equal(Quaternion.LookRotation(new Vector3(-3, 0, 0)).y, Find("enemybike").transform.rotation.y, 3);
		Assert.Equal(Quaternion.LookRotation(new Vector3(3, 0, 0)).y, Find("Gun").transform.rotation.y, 3);
		Assert.Equal(9, Get<WeaponLauncher>("enemybike").roundsFired);
		// Robot_enemy fired once in the first frame and once in each of the nine later frames,
		// giving 10. The bike fired only in those nine.
		Assert.Equal(10, Get<WeaponLauncher>("Robot_enemy").roundsFired);
		Assert.False(Get<Animator>("Robot_enemy").bools["walk"]);
	}

	[Fact]
	public void EnemyJustBeyondRangeWalksToThePlayer() {
		// At 9 units, one second (60 frames) of walking brings it to z = 7.5, so it covers 1.5
		// units. LookRotation toward -z gives yaw π/2 in the half-angle, so |y| = sin(π/2) = 1.
		Play("level 3", "move Robot_enemy 0 0 9", "frames 60");
		Assert.Equal(7.5f, Find("Robot_enemy").transform.position.z, 3);
		Assert.Equal(1f, Math.Abs(Find("Robot_enemy").transform.rotation.y), 3);
		Assert.True(Get<Animator>("Robot_enemy").bools["walk"]);
		Assert.Equal(0, Get<WeaponLauncher>("Robot_enemy").roundsFired);
	}

	[Fact]
	public void FarOrDeadEnemyDoesNothing() {
		// At 10 units it stays put, and a bike with HP at 0 neither shoots nor turns, even at 3
		// units.
		Play("level 3", "move Robot_enemy 0 0 10", "frames 5");
		Assert.Equal(10f, Find("Robot_enemy").transform.position.z);
		Get<DamageManager>("enemybike").ApplyDamage(100);
		Play("move enemybike 3 0 0", "frames 5");
		Assert.Equal(0, Get<WeaponLauncher>("enemybike").roundsFired);
		Assert.Equal(Quaternion.identity, Find("enemybike").transform.rotation);
	}

	[Fact]
	public void HelicopterSoundFollowsEngineForce() {
		// An engine force of 0.5 gives volume 0.5 and pitch 0.6.
		Play("level 1", "throttle 0.5", "frames 1");
		Assert.Equal(0.5f, Get<AudioSource>("HeliSound").volume);
		Assert.Equal(0.6f, Get<AudioSource>("HeliSound").pitch, 5);
	}

	[Fact]
	public void MissileDestroysVehicleAndLosesLevel() {
		// Part is on layer 0, so the bus survives it. Missile is on layer 9.
		Play("level 3", "enter Bus Part");
		Assert.NotNull(Get<VehicleDestroy>("Bus"));
		Play("enter Bus Missile");
		Assert.True(Find("Fire").activeSelf);
		Assert.Equal("Loose", Game.GameStatus);
		Assert.Null(Get<VehicleDestroy>("Bus"));
		// The two-second delay is 120 frames: not reported after 100, reported by frame 130.
		Assert.DoesNotContain("failed", Play("frames 100"));
		Assert.Contains("Level 3 failed, reason 0", Play("frames 30"));
	}

	[Fact]
	public void VehicleDestroyedAfterLossReportsNoSecondLoss() {
		// Water loses first with reason 1, and the later missile does not report a second loss.
		Assert.Contains("Level 3 failed, reason 1", Play("level 3", "enter Bus Water", "enter Bus Missile", "frames 1"));
		Assert.DoesNotContain("reason 0", Play("frames 200"));
	}

	[Fact]
	public void FallIntoWaterLosesAtOnce() {
		// A robot in the water leaves the game in play; only the bus falling in loses.
		Play("level 3", "enter Robot Water");
		Assert.Equal("Play", Game.GameStatus);
		Assert.Contains("Level 3 failed, reason 1", Play("enter Bus Water", "frames 1"));
		// The water loss sets the delay to zero, so one frame is enough for the report.
		Assert.Equal(0f, Get<GSF_GameController>("GameManager").GameLooseDelay);
		Assert.Equal("Loose", Game.GameStatus);
	}

	[Fact]
	public void LevelCompletesAtItsTaskCountAndNotAfterALoss() {
		Play("level 1", "call Robot UpdateParts 0", "call Robot UpdateParts 0");
		Assert.Equal("Play", Game.GameStatus);
		Play("call Robot UpdateParts 0");
		Assert.Equal("Complete", Game.GameStatus);
		// Three tasks complete level 1, but after a loss TaskComplete no longer changes the
		// status, because it requires "Play".
		Play("level 1", "enter Bus Water", "call Robot UpdateParts 0", "call Robot UpdateParts 0", "call Robot UpdateParts 0");
		Assert.Equal("Loose", Game.GameStatus);
	}
}

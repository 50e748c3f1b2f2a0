using UnityEngine;

/// <summary>
/// Counts the finished tasks of the current level, and reports a lost level after the scene's
/// GSF_GameController.GameLooseDelay seconds.
/// </summary>
public class GameManager : MonoBehaviour {
	public static GameManager Instance;
	public int CurrentLevel;
	public int[] LevelTasks;
	public int TasksDone;
	public string GameStatus = "Play";
	float looseTimer = -1;
	int looseReason;

	void Awake() {
		Instance = this;
	}

	void Update() {
		if (looseTimer < 0)
			return;
		looseTimer -= Time.deltaTime;
		if (looseTimer <= 0) {
			looseTimer = -1;
			Debug.Log("Level " + CurrentLevel + " failed, reason " + looseReason);
		}
	}

	public void TaskComplete() {
		TasksDone++;
		if (GameStatus == "Play" && TasksDone >= LevelTasks[CurrentLevel - 1]) {
			GameStatus = "Complete";
		}
	}

	public void GameLoose(int reason) {
		GameStatus = "Loose";
		looseReason = reason;
		looseTimer = FindObjectOfType<GSF_GameController>().GameLooseDelay;
	}
}

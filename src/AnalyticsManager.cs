/*
 * Collects gameplay and controller-mapping reports and posts each one as JSON in a form field
 * named data to reportUrl. Start disables the component when the platform's log flag is off or no
 * URL is set, and every public entry point returns early once it is disabled. StartLevelAnalytics
 * fills currentGameAnalytics, and EndLevelAnalytics completes it and passes it to QueueReport,
 * which either queues the report or sends it at once. Update drains the queue one report at a time
 * through the SendReport coroutine, and the sending flag stops a second send from starting while
 * one is in flight.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;
using System.Security.Principal;
using System;

using LitJson;

public class AnalyticsManager : Manager {

	[System.Serializable]
	public class GameAnalytics {
		public float startTime;
		public float endTime;
		public string levelName;
		public string gameType;
		public string[] humanCharacters;
		public string winnerCharacter;
		public bool force720p;
		public float soundLevel;
		public bool aiPlayers;
		public float overscan;
		public bool quit;
		public bool forcedQuit;
	}
	
	public bool logPC = true;
	public bool logAndroid = true;
	public bool logEditor = false;
	public string reportUrl = "";
	
	public GameAnalytics currentGameAnalytics;

	public struct AnalyticsReport {
		public string uid;
		public string type;
		public string version;
		public string deviceUniqueIdentifier;
		public string os;
		public string dataStr1;
		public string dataStr2;
	}

	public List<AnalyticsReport> reports;
	
	public bool sending;
	
	// Use this for initialization
	void Start () {
		// Platforms not listed here keep logging, as long as a reportUrl is set.
		switch(Application.platform) {
		case RuntimePlatform.WindowsPlayer:
			if(!logPC)
				enabled = false;
			break;
		case RuntimePlatform.Android:
			if(!logAndroid)
				enabled = false;
			break;
		case RuntimePlatform.WindowsEditor:
			if(!logEditor)
				enabled = false;
			break;
		}
		
		if(reportUrl == "") {
			Debug.LogWarning ("No reportUrl set!");
			enabled = false;
		}
		
		reports = new List<AnalyticsReport>();
	}
	
	public void ReportNewControllerMapping(string jsonStr) {
		if(!enabled) {
			return;
		}
		if(jsonStr == "") {
			Debug.LogWarning ("ReportNewControllerMapping jsonStr empty!");
			return;
		}

		QueueReport("ControllerMapping", jsonStr);
	}

	public void StartLevelAnalytics() {
		if(!enabled) {
			return;
		}
		
		currentGameAnalytics = new GameAnalytics();
		currentGameAnalytics.startTime = Time.time;
		currentGameAnalytics.levelName = Managers.menuManager.levels[Managers.menuManager.currentLevelId].levelName;
		currentGameAnalytics.gameType = Managers.gameTypeController.gameTypes[Managers.gameTypeController.currentGameTypeId].name;
		
		Player[] humanPlayers = Managers.playerManager.GetHumanPlayers().ToArray();
		currentGameAnalytics.humanCharacters = new string[humanPlayers.Length];
		
		for(int i=0; i<humanPlayers.Length; ++i) {
			// Each human player's selected character object must carry a Character component. Its
			// characterName is recorded in player order.
			currentGameAnalytics.humanCharacters[i] = humanPlayers[i].selector.characterObj.GetComponent<Character>().characterName;
		}
		
		currentGameAnalytics.force720p = Managers.gameManager.force720p;
		currentGameAnalytics.soundLevel = AudioListener.volume;
		currentGameAnalytics.aiPlayers = Managers.gameManager.aiPlayers;
		currentGameAnalytics.overscan = Managers.gameManager.overscan;
	}
	
	public void EndLevelAnalytics(bool quit=false, bool forceQuit=false, bool immediateSend=false) {
		if(!enabled) {
			return;
		}
		
		// A startTime of 0 means no level is being tracked, for example after SendReport has
		// cleared it. This stops the same level from being reported twice.
		if(currentGameAnalytics.startTime == 0) {
			return;
		}

		currentGameAnalytics.endTime = Time.time;

		Player winner = Managers.gameTypeController.winner;
		if(winner != null) {
			if(winner.selector.characterObj != null) {
				Character winnerChar = winner.selector.characterObj.GetComponent<Character>();
				// A winner controlled by AI is recorded as the fixed string AI rather than its
				// character name.
				if(winnerChar.ai == null) {
					currentGameAnalytics.winnerCharacter = winnerChar.characterName;
				}
				else {
					currentGameAnalytics.winnerCharacter = "AI";
				}
			}
		}
		
		currentGameAnalytics.quit = quit;
		currentGameAnalytics.forcedQuit = forceQuit;

		string jsonStr = JsonMapper.ToJson(currentGameAnalytics);
		QueueReport("GamePlayInfo", jsonStr, SystemInfo.deviceModel, immediateSend);
	}
	
	public void QueueReport(string type, string data1, string data2="", bool immediateSend=false) {
		if(!enabled) {
			return;
		}
		AnalyticsReport report = new AnalyticsReport();

		report.uid = Guid.NewGuid().ToString();

		report.type = type;
		report.version = Managers.gameManager.version;
		report.os = SystemInfo.operatingSystem;
		if(Application.platform == RuntimePlatform.WindowsEditor)
			report.os += " " + "UNITYEDITOR";
		report.deviceUniqueIdentifier = SystemInfo.deviceUniqueIdentifier;
		report.dataStr1 = data1;
		report.dataStr2 = data2;

		// Immediate reports skip the queue and are never kept in the list. Queued ones wait for
		// Update.
		if(!immediateSend) {
			reports.Add(report);
		}
		else {
			SendReportImmediate(report);
		}
	}
	
	void Update () {
		if(sending)
			return;
			
		if(reports.Count == 0)
			return;
			
		// Only the head of the queue is sent, and it stays in the list until the coroutine removes
		// it. The coroutine runs up to its first yield inside StartCoroutine, so sending is
		// already true before the next frame's Update.
		StartCoroutine(SendReport(reports[0]));
	}

	IEnumerator SendReport(AnalyticsReport report) {
		if(!enabled) {
			yield return false;
		}

		sending = true;

		WWWForm form= new WWWForm();

		string reportStr = JsonMapper.ToJson(report);

		form.AddField("data", reportStr);
		WWW www= new WWW(reportUrl, form);
		www.threadPriority = ThreadPriority.Low;
		yield return www;

		if(!string.IsNullOrEmpty(www.error)) {
			UnityEngine.Debug.LogWarning ("Error on report send!");

			// A failed send disables the whole manager, so later reports are dropped. The failed
			// report is still removed below.
			Managers.analyticsManager.enabled = false;
		}

		// Removal compares the struct by value, and the unique uid makes it match exactly the
		// entry that was sent.
		reports.Remove(report);
	
		sending = false;

		// Clears the marker EndLevelAnalytics checks, once the level's report has been sent.
		if(report.type == "GamePlayInfo")
			currentGameAnalytics.startTime = 0;
	}

	void SendReportImmediate(AnalyticsReport report) {
		if(!enabled) {
			return;
		}

		UnityEngine.Debug.Log("Sending report (Immediate): " + report.uid);
		
		WWWForm form= new WWWForm();

		string reportStr = JsonMapper.ToJson(report);
		UnityEngine.Debug.Log("REPORT DATA: " + reportStr);

		form.AddField("data", reportStr);
		// Creating the WWW starts the POST, and nothing waits on it here.
		WWW www= new WWW(reportUrl, form);
		www.threadPriority = ThreadPriority.High;
	}
}

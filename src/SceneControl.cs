using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The level's root, with the level's objects as its children. Its Start starts the level: the
/// fighters no human plays get an AI, and the match runs.
/// </summary>
public class SceneControl : MonoBehaviour {

	public List<Character> characters;

	void Start() {
		Managers.gameManager.sceneControl = this;
		characters = new List<Character>(GetComponentsInChildren<Character>());

		Managers.aiManager.Init();

		List<Player> humanPlayers = Managers.playerManager.GetHumanPlayers();
		foreach(Character character in characters) {
			// A level boss always gets an AI; other fighters only with AI players on.
			if(!character.levelBoss) {
				if(!Managers.gameManager.aiPlayers) {
					continue;
				}
				if(humanPlayers.Exists(player => player.selector != null && player.selector.characterObj == character.gameObject)) {
					continue;
				}
			}

			CharacterAI ai = Managers.aiManager.CreateCharacterAI();
			ai.obj = character.gameObject;
			ai.character = character;
			character.ai = ai;
			ai.Reset();
		}

		Managers.analyticsManager.StartLevelAnalytics();

		Managers.gameManager.state = GameState.game;
		Managers.gameTypeController.state = GameTypeState.running;
	}
}

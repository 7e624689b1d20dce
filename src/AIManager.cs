/*
 * Keeps the list of CharacterAI objects and gives each new one the scene's navigation network and
 * shared tuning. Init must run on scene load before CreateCharacterAI, because it clears the list
 * and looks up the network that later AIs receive. FindClosestCharacter gives callers such as
 * Beholder a distance-sorted list of living targets at about the same height. ClearAttackTarget
 * sends every AI chasing a given character back to navigating.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class AIManager : Manager {

	public AINavNetwork defaultAiNavNetwork;

	private List<CharacterAI> characterAIs = new List<CharacterAI>();

	public float maxNavigatingTime = 4.0f;
	public float maxAttackHeightDifference = 0.5f;


	public void Init() {

		characterAIs.Clear();

		// Only the first AINavNetwork under the scene control object is used. If none is found, a
		// warning is logged and new AIs start with an empty network list.
		defaultAiNavNetwork = Managers.gameManager.sceneControl.GetComponentInChildren(typeof(AINavNetwork)) as AINavNetwork;

		if(defaultAiNavNetwork == null) {
			Debug.LogWarning("No AINavNetwork found in new scene?");
		}
	}

	public CharacterAI GetFirstCharacterAI() {
		if(characterAIs == null) {
			return null;
		}
		
		if(characterAIs.Count < 1) {
			return null;
		}
		
		return characterAIs[0];
	}

	/// <summary>
	/// With insert true the AI goes to index 0, so GetFirstCharacterAI returns it.
	/// </summary>
	public CharacterAI CreateCharacterAI(bool insert=false) {
		
		CharacterAI characterAI = new CharacterAI();

		characterAI.maxNavigatingTime = maxNavigatingTime;

		characterAI.aiNavNetworks = new List<AINavNetwork>();

		if(defaultAiNavNetwork != null) {
			characterAI.aiNavNetworks.Add(defaultAiNavNetwork);
		}

		if(!insert) {
			characterAIs.Add(characterAI);
		}
		else {
			characterAIs.Insert(0, characterAI);
		}

		return characterAI;
	}
	
	public void RemoveCharacterAI(CharacterAI ai) {
		if(characterAIs != null) {
			characterAIs.Remove(ai);
		}
	}

	public List<Character> FindClosestCharacter(Character toCharacter) {

		List<CharacterDist> charDistList = new List<CharacterDist>();

		foreach(Character character in Managers.gameManager.sceneControl.characters) {
			if(character == toCharacter) {
				continue;
			}

			if(character.health <= 0) {
				continue;
			}

			// Characters more than maxAttackHeightDifference apart vertically are skipped. With
			// the default 0.5, one standing 0.6 higher is left out even if it is close.
			if(Mathf.Abs(toCharacter.transform.position.y - character.transform.position.y) > maxAttackHeightDifference) {
				continue;
			}


			CharacterDist charDist = new CharacterDist();
			charDist.character = character;
			charDist.dist = Vector3.Distance(toCharacter.transform.position, character.transform.position);

			charDistList.Add(charDist);
		}



		// LINQ orderby is a stable sort, so characters at equal distance keep the scene's
		// character order.
		var distSortedList = from charDist in charDistList orderby charDist.dist select charDist;
		
		List<Character> characters = new List<Character>();
		foreach(CharacterDist charDist in distSortedList) {
			characters.Add(charDist.character);
		}
		
		charDistList.Clear();
		
		return characters;
	}

	public void ClearAttackTarget(Character character) {
		foreach(CharacterAI ai in characterAIs) {
			if(ai == null) {
				continue;
			}
			if(ai.attackTarget != character) {
				continue;
			}

			ai.targetNavPoint = null;
			ai.attackTarget = null;
			ai.state = AiState.navigating;
		}
	}

	private class CharacterDist {
		public Character character;
		public float dist;
	}
}

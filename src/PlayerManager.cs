/*
 * Keeps the player list. CreatePlayers rebuilds it with controller-less slots, each given an OUYA
 * player id one above its index and a color from an eight-entry palette. Boss players are appended
 * the same way and later removed by their character's levelBoss flag. Player stores its controller
 * and reports whether it is connected.
 */
using UnityEngine;
using System.Collections.Generic;

public static class PlayerColors
{
	public static Color GetColor(int id)
	{
		Color[] colors = new Color[8] {
			Color.red,
			Color.green,
			Color.blue,
			Color.yellow,
			Color.cyan,
			Color.magenta,
			Color.gray,
			Color.black,
		};
		
		// Colors repeat every eight ids; e.g. id 9 gives green.
		return colors[id % colors.Length];
	}
	
	public static Color GetColor(float id)
	{
		return GetColor(Mathf.FloorToInt(id));
	}
}

[System.Serializable]
public class Player
{
	public OuyaSDK.OuyaPlayer playerId;
	
	public Character character;
	public Color color;
	public PlayerSelector selector;
	
	Controller controller;
	bool connected = false;
	string lastControllerName;
	
	public void SetController(Controller controller)
	{
		this.controller = controller;
		if(controller != null)
		{
			lastControllerName = controller.name;
			connected = true;
		}
	}
	
	public Controller GetController()
	{
		if(controller == null)
		{
			connected = false;
			return null;
		}
		
		// A controller with a null name counts as disconnected.
		if(controller.name == null)
		{
			connected = false;
			return null;
		}
		
		return controller;
	}
	
	public string GetLastControllerName()
	{
		return lastControllerName;
	}
	
	public bool IsConnected()
	{
		// Only SetController sets connected to true; this check can only clear it.
		if(controller == null)
		{
			connected = false;
		}
		else if(!controller.active)
		{
			connected = false;
		}
		return connected;
	}
}

public class PlayerManager : Manager {

	public List<Player> players;
	
	public void CreatePlayers(int numberOfPlayers)
	{
		players.Clear();
		// Allows 1 to 11 players, so a request for 0 still creates one.
		numberOfPlayers = Mathf.Clamp(numberOfPlayers, 1,11);
		for(int i = 0; i < numberOfPlayers; i++)
		{
			Player player = new Player();
			// Ids start at 1, so the first player gets OuyaPlayer value 1.
			player.playerId = (OuyaSDK.OuyaPlayer)(players.Count + 1);
			player.color = PlayerColors.GetColor(players.Count);
			player.SetController(null);
			player.character = null;
			
			players.Add(player);
		}
	}
	
	public Player FindPlayerByController(Controller controller)
	{
		foreach(Player player in players)
		{
			if(player.GetController() == controller)
				return player;
		}
		
		return null;
	}
	
	public List<Player> GetHumanPlayers()
	{
		List<Player> tmpList = new List<Player>();
		
		foreach(Player tmpPlayer in players)
		{
			if(tmpPlayer.GetController() == null)
				continue;
			if(!tmpPlayer.GetController().active)
				continue;
			
			tmpList.Add(tmpPlayer);
		}
		
		return tmpList;
	}
	
	public Player AddBossPlayer()
	{
		Player player = new Player();
		player.playerId = (OuyaSDK.OuyaPlayer)(players.Count + 1);
		player.color = PlayerColors.GetColor(players.Count);
		player.SetController(null);
		player.character = null;
		
		players.Add(player);
		return player;
	}
	
	public void DeleteAllBossPlayers()
	{
		for(int i = 0; i < players.Count; i++)
		{
			if(players[i].character == null)
				continue;
			if(!players[i].character.levelBoss)
				continue;
			
			players.RemoveAt(i);
			// Steps back after RemoveAt so the entry shifted into index i is still checked.
			i--;
		}
	}
}

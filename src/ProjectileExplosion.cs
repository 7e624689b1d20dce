/*
 * Inspector settings for an explosion object, with a percent chance and flags limiting what it
 * affects.
 */
using UnityEngine;

[System.Serializable]
public class ProjectileExplosion {

	public GameObject obj;
	
	public float chanceOfExplosion = 100;
	public bool playersOnly = false;
	public bool charactersOnly = false;
	public bool aliveCharactersOnly = false;
	public bool sceneryOnly = false;
}

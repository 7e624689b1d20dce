/*
 * One serializable node of an AINavNetwork, linked to its neighbours through connections.
 */
using UnityEngine;

[System.Serializable]
public class NavPoint {
	public string name;
	public Transform trans;
	public bool connectionOnly;
	public Transform[] connections;
	public float reachDist = 1.0f;
}

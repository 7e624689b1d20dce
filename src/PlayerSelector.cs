using UnityEngine;

/// <summary>
/// The character a player picked.
/// </summary>
public class PlayerSelector : MonoBehaviour {
	public GameObject characterObj;
}

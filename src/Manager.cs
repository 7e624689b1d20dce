using UnityEngine;

/// <summary>
/// Base of the managers: on Awake it becomes the one of its kind that Managers hands out, then runs
/// Awake2.
/// </summary>
public class Manager : MonoBehaviour {

	void Awake() {
		Managers.Register(this);
		Awake2();
	}

	public virtual void Awake2() {
	}
}

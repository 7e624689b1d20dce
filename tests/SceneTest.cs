using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from an empty scene; the stand-in engine's scene and Managers are global.
public abstract class SceneTest {
	protected SceneTest() {
		EngineLoop.Clear();
	}

	// A component on a new object, built inactive and switched on once set, as a loaded scene is.
	protected static T Make<T>(Action<T> setUp = null, Transform parent = null) where T : Component {
		GameObject obj = new GameObject(typeof(T).Name);
		obj.transform.parent = parent;
		obj.SetActive(false);
		T component = obj.AddComponent<T>();
		setUp?.Invoke(component);
		obj.SetActive(true);
		return component;
	}

	protected static bool Logged(string message) {
		return Debug.messages.Exists(m => m.Contains(message));
	}
}

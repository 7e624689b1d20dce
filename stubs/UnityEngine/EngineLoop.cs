// Stand-in for the Unity engine's player loop, for the start and the tests: the host builds objects in
// code, as a scene would hold them, and runs frames. Each frame moves time on by a fixed step and calls
// the scripts by message name as the engine does.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public static class EngineLoop {
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Object> pendingDestroys = new List<Object>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		static HashSet<Tuple<Collider, Collider>> touching = new HashSet<Tuple<Collider, Collider>>();
		static Dictionary<Tuple<Type, string>, MethodInfo> methods = new Dictionary<Tuple<Type, string>, MethodInfo>();
		public static bool hasQuit;

		// A prefab is left alone by the loop until it is instantiated; its children are built by
		// parenting new objects to it before adding their components.
		public static GameObject Prefab(string name) {
			GameObject go = new GameObject(name);
			go.prefab = true;
			return go;
		}

		public static void Run(float seconds) {
			int frames = Mathf.RoundToInt(seconds / Time.deltaTime);
			for(int i = 0; i < frames && !hasQuit; i++) {
				Frame();
			}
		}

		public static void Frame() {
			Time.frameCount++;
			Time.time = Time.frameCount * Time.deltaTime;
			foreach(MonoBehaviour mb in Behaviours()) {
				if(!mb.started && mb.enabled) {
					mb.started = true;
					Send(mb, "Start");
				}
			}
			Simulate();
			SendToAll("Update", true);
			foreach(Coroutine co in coroutines.ToArray()) {
				if(coroutines.Contains(co) && co.ready && !Step(co)) {
					coroutines.Remove(co);
				}
			}
			SendToAll("LateUpdate", true);
			foreach(MonoBehaviour mb in Behaviours()) {
				if(mb.enabled && mb.GetComponent<Camera>() != null) {
					Send(mb, "OnPreRender");
				}
			}
			foreach(ParticleSystem ps in Active<ParticleSystem>()) {
				ps.Step(Time.deltaTime);
			}
			while(pendingDestroys.Count > 0) {
				Object o = pendingDestroys[0];
				pendingDestroys.RemoveAt(0);
				Object.DestroyImmediate(o);
			}
		}

		static bool Step(Coroutine co) {
			try {
				return co.Step();
			}
			catch(Exception e) {
				Debug.Write("Exception: ", e);
				return false;
			}
		}

		static void Simulate() {
			foreach(Rigidbody rb in Active<Rigidbody>()) {
				if(rb.isKinematic) {
					rb.velocity = Vector3.zero;
				}
				else {
					if(rb.useGravity) {
						rb.velocity += Physics.gravity * Time.deltaTime;
					}
					rb.transform.position += rb.velocity * Time.deltaTime;
				}
			}
			List<Collider> colliders = Active<Collider>().FindAll(c => c.enabled);
			HashSet<Tuple<Collider, Collider>> now = new HashSet<Tuple<Collider, Collider>>();
			for(int i = 0; i < colliders.Count; i++) {
				for(int j = i + 1; j < colliders.Count; j++) {
					Collider a = colliders[i], b = colliders[j];
					if((a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject && a.Overlaps(b)) {
						Tuple<Collider, Collider> pair = Tuple.Create(a, b);
						now.Add(pair);
						if(!touching.Contains(pair)) {
							SendTo(a.gameObject, "OnTriggerEnter", b);
							SendTo(b.gameObject, "OnTriggerEnter", a);
						}
					}
				}
			}
			touching = now;
		}

		// Components of type T on the active objects of the scene.
		internal static List<T> Active<T>() where T : Component {
			List<T> found = new List<T>();
			foreach(GameObject go in objects.ToArray()) {
				if(go.inScene && go.activeInHierarchy) {
					foreach(Component c in go.components) {
						if(c is T) {
							found.Add((T)c);
						}
					}
				}
			}
			return found;
		}

		static List<MonoBehaviour> Behaviours() {
			return Active<MonoBehaviour>().FindAll(mb => mb.awoken);
		}

		internal static void SendToAll(string message, bool startedOnly = false) {
			foreach(MonoBehaviour mb in Behaviours()) {
				if(!startedOnly || (mb.started && mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy)) {
					Send(mb, message);
				}
			}
		}

		static void SendTo(GameObject go, string message, object arg) {
			foreach(Component c in go.components.ToArray()) {
				MonoBehaviour mb = c as MonoBehaviour;
				if(mb != null && mb.awoken) {
					Send(mb, message, arg);
				}
			}
		}

		internal static void Send(MonoBehaviour mb, string message, params object[] args) {
			Tuple<Type, string> key = Tuple.Create(mb.GetType(), message);
			MethodInfo method;
			if(!methods.TryGetValue(key, out method)) {
				for(Type t = mb.GetType(); method == null && t != typeof(MonoBehaviour); t = t.BaseType) {
					method = t.GetMethod(message, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				}
				methods[key] = method;
			}
			if(method == null || method.GetParameters().Length != args.Length) {
				return;
			}
			try {
				method.Invoke(mb, args);
			}
			catch(TargetInvocationException e) {
				Debug.Write("Exception: ", e.InnerException);
			}
		}

		// Awake once, when the component is first in an active object of the scene; OnEnable each
		// time it becomes enabled and active.
		internal static void Awaken(GameObject go) {
			if(go.inScene && go.activeInHierarchy) {
				foreach(MonoBehaviour mb in go.GetAll<MonoBehaviour>()) {
					if(mb.gameObject.activeInHierarchy) {
						Awaken(mb);
					}
				}
			}
		}

		internal static void Awaken(Component c) {
			MonoBehaviour mb = c as MonoBehaviour;
			if(mb == null || mb.destroyed) {
				return;
			}
			if(!mb.awoken) {
				mb.awoken = true;
				Send(mb, "Awake");
			}
			if(mb.enabled && !mb.enableSent) {
				mb.enableSent = true;
				Send(mb, "OnEnable");
			}
		}

		public static void DrawGizmos() {
			SendToAll("OnDrawGizmos");
		}

		// Empties the scene and resets the engine's global state, for the next test.
		public static void Clear() {
			foreach(GameObject go in objects.ToArray()) {
				if(go.transform.parent == null) {
					Object.DestroyImmediate(go);
				}
			}
			objects.Clear();
			pendingDestroys.Clear();
			coroutines.Clear();
			touching.Clear();
			Time.frameCount = 0;
			Time.time = 0;
			hasQuit = false;
			Input.Reset();
			Graphics.calls.Clear();
			Debug.messages.Clear();
			Application.loadedLevelName = "";
			Application.platform = RuntimePlatform.WindowsPlayer;
			AudioListener.volume = 1;
			Screen.SetResolution(1920, 1080, true);
		}
	}
}

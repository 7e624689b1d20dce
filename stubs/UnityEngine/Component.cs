// Stand-in for the Unity engine's components: Component, Behaviour, MonoBehaviour (coroutines) and
// Transform (a hierarchy whose children move with their parent).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute {
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public Component GetComponentInChildren(Type type) { return gameObject.GetComponentInChildren(type); }
		public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
	}

	public class Behaviour : Component {
		bool isEnabled = true;
		[NonSerialized] internal bool awoken, started, enableSent;

		/// <summary>
		/// Setting false sends no OnDisable in this stub, unlike Unity, which calls OnDisable when
		/// a behaviour is disabled; setting true on an awoken, active object sends OnEnable.
		/// </summary>
		public bool enabled {
			get { return isEnabled; }
			set {
				isEnabled = value;
				enableSent &= value;
				if(value && awoken && gameObject.inScene && gameObject.activeInHierarchy) {
					EngineLoop.Awaken(this);
				}
			}
		}
	}

	public class MonoBehaviour : Behaviour {
		public Coroutine StartCoroutine(IEnumerator routine) {
			Coroutine co = new Coroutine { owner = this, routine = routine };
			if(co.Step()) {
				EngineLoop.coroutines.Add(co);
			}
			return co;
		}
	}

	public class Coroutine {
		/// <summary>
		/// owner is stored, but EngineLoop steps a coroutine without checking it, unlike Unity,
		/// which stops coroutines when their object is deactivated or destroyed.
		/// </summary>
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		int stepFrame;
		float resumeTime;

		// Runs to the next yield; false once the routine has ended.
		internal bool Step() {
			stepFrame = Time.frameCount;
			if(!routine.MoveNext()) {
				return false;
			}
			WaitForSeconds wait = routine.Current as WaitForSeconds;
			// Any other yielded value, another Coroutine included, resumes on the next frame here,
			// unlike Unity, where yielding a Coroutine waits until it ends.
			resumeTime = wait == null ? 0 : Time.time + wait.seconds;
			return true;
		}

		internal bool ready {
			get {
				WWW www = routine.Current as WWW;
				return Time.frameCount > stepFrame && Time.time >= resumeTime && (www == null || www.isDone);
			}
		}
	}

	public class WaitForSeconds {
		internal float seconds;

		public WaitForSeconds(float seconds) {
			this.seconds = seconds;
		}
	}

	public class Transform : Component {
		Vector3 localPos;
		Quaternion localRot = Quaternion.identity;
		Vector3 localScl = Vector3.one;
		Transform parentTrans;
		internal List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
		public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
		public Vector3 localScale { get { return localScl; } set { localScl = value; } }
		public Vector3 localEulerAngles { set { localRot = Quaternion.Euler(value); } }

		public Vector3 position {
			get { return parentTrans == null ? localPos : parentTrans.TransformPoint(localPos); }
			set { localPos = parentTrans == null ? value : parentTrans.InverseTransformPoint(value); }
		}

		public Quaternion rotation {
			get { return parentTrans == null ? localRot : parentTrans.rotation * localRot; }
			set { localRot = parentTrans == null ? value : Quaternion.Inverse(parentTrans.rotation) * value; }
		}

		internal Vector3 lossyScale { get { return parentTrans == null ? localScl : Vector3.Scale(parentTrans.lossyScale, localScl); } }

		internal Vector3 TransformPoint(Vector3 p) {
			return position + rotation * Vector3.Scale(lossyScale, p);
		}

		internal Vector3 InverseTransformPoint(Vector3 p) {
			return Vector3.Scale(Quaternion.Inverse(rotation) * (p - position), Inverse(lossyScale));
		}

		static Vector3 Inverse(Vector3 s) {
			return new Vector3(1 / s.x, 1 / s.y, 1 / s.z);
		}

		// As the engine does, setting up turns the object so that its up is the given direction.
		public Vector3 up { get { return rotation * Vector3.up; } set { rotation = Quaternion.FromToRotation(Vector3.up, value); } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public void Rotate(Vector3 axis, float angle) {
			localRot = localRot * Quaternion.AngleAxis(angle, axis);
		}

		// A new parent keeps the child where it is in the world.
		public Transform parent { get { return parentTrans; } set { Attach(value, true); } }

		internal void Attach(Transform newParent, bool keepWorld) {
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			if(parentTrans != null) {
				parentTrans.children.Remove(this);
			}
			parentTrans = newParent;
			if(newParent != null) {
				newParent.children.Add(this);
			}
			if(keepWorld) {
				position = pos;
				rotation = rot;
				localScl = newParent == null ? scale : Vector3.Scale(scale, Inverse(newParent.lossyScale));
			}
		}
	}
}

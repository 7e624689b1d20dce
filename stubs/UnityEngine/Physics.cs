// Stand-in for the Unity engine's physics: box colliders (triggers send OnTriggerEnter), rigidbodies
// moved by the loop, ray and line casts against the colliders' boxes, and layers.
using System.Collections.Generic;

namespace UnityEngine {
	public enum RigidbodyConstraints { None = 0, FreezeRotation = 112 }

	public struct LayerMask {
		static Dictionary<string, int> layers = new Dictionary<string, int> { { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 } };
		public int value;

		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }

		// The project's own layer names take the free user layers, from 8 up, as they are first asked for.
		public static int NameToLayer(string layerName) {
			// Unity returns -1 for a name that has no layer; this stub assigns a new layer
			// instead.
			int layer;
			if(!layers.TryGetValue(layerName, out layer)) {
				layer = layers.Count + 4;
				layers[layerName] = layer;
			}
			return layer;
		}
	}

	public class Collider : Component {
		public bool enabled = true;
		public bool isTrigger;
		public Vector3 size = Vector3.one;

		internal Vector3 min { get { return transform.position - halfSize; } }
		internal Vector3 max { get { return transform.position + halfSize; } }
		Vector3 halfSize {
			get {
				Vector3 s = Vector3.Scale(size, transform.lossyScale) * 0.5f;
				return new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z));
			}
		}

		internal bool Overlaps(Collider other) {
			Vector3 a = min, b = max, c = other.min, d = other.max;
			return a.x <= d.x && c.x <= b.x && a.y <= d.y && c.y <= b.y && a.z <= d.z && c.z <= b.z;
		}
	}

	public class Rigidbody : Component {
		public Vector3 velocity;
		public float mass = 1;
		public bool useGravity = true;
		public bool isKinematic;
		public RigidbodyConstraints constraints;

		public void AddForce(Vector3 force) {
			velocity += force / mass * Time.deltaTime;
		}

		public void MovePosition(Vector3 position) {
			transform.position = position;
		}
	}

	public struct Ray {
		Vector3 dir;
		public Vector3 origin { get; set; }
		public Vector3 direction { get { return dir; } set { dir = value.normalized; } }
	}

	public struct RaycastHit {
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
		internal float distance;
	}

	public static class Physics {
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask) {
			hitInfo = new RaycastHit { distance = distance };
			bool found = false;
			foreach(Collider c in EngineLoop.Active<Collider>()) {
				RaycastHit hit;
				if(c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0 && Intersect(ray, c, out hit) && hit.distance <= hitInfo.distance) {
					hitInfo = hit;
					found = true;
				}
			}
			return found;
		}

		public static bool Linecast(Vector3 start, Vector3 end, int layerMask) {
			RaycastHit hit;
			return Raycast(new Ray { origin = start, direction = end - start }, out hit, Vector3.Distance(start, end), layerMask);
		}

		// The slab test: the ray enters the box where it has crossed the near plane of every axis.
		static bool Intersect(Ray ray, Collider c, out RaycastHit hit) {
			hit = new RaycastHit();
			Vector3 min = c.min, max = c.max, o = ray.origin, d = ray.direction;
			// Starting enter at 0 makes a ray whose origin is inside a box hit it at distance 0,
			// whereas Unity's raycasts don't detect a collider that contains the origin.
			float enter = 0, exit = float.PositiveInfinity;
			int enterAxis = -1;
			for(int axis = 0; axis < 3; axis++) {
				float oa = axis == 0 ? o.x : axis == 1 ? o.y : o.z, da = axis == 0 ? d.x : axis == 1 ? d.y : d.z;
				float lo = axis == 0 ? min.x : axis == 1 ? min.y : min.z, hi = axis == 0 ? max.x : axis == 1 ? max.y : max.z;
				if(Mathf.Abs(da) < 1e-8f) {
					if(oa < lo || oa > hi) {
						return false;
					}
					continue;
				}
				float t1 = (lo - oa) / da, t2 = (hi - oa) / da;
				if(t1 > t2) {
					float t = t1;
					t1 = t2;
					t2 = t;
				}
				if(t1 > enter) {
					enter = t1;
					enterAxis = axis;
				}
				exit = Mathf.Min(exit, t2);
				if(enter > exit) {
					return false;
				}
			}
			Vector3 normal = Vector3.zero;
			if(enterAxis == 0) {
				normal.x = -Mathf.Sign(d.x);
			}
			else if(enterAxis == 1) {
				normal.y = -Mathf.Sign(d.y);
			}
			else if(enterAxis == 2) {
				normal.z = -Mathf.Sign(d.z);
			}
			hit.point = o + d * enter;
			hit.normal = normal;
			hit.distance = enter;
			return true;
		}
	}
}

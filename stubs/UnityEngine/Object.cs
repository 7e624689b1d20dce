// Stand-in for the Unity engine's Object and GameObject: naming, destruction (a destroyed object
// compares equal to null), instantiation of a copy with its children, look-up of components.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public enum HideFlags { None = 0, HideInHierarchy = 1 }

	public class Object {
		string objName = "";
		public HideFlags hideFlags;
		internal bool destroyed;

		public virtual string name { get { return objName; } set { objName = value; } }

		public static bool operator ==(Object a, Object b) {
			bool aNull = (object)a == null || a.destroyed, bNull = (object)b == null || b.destroyed;
			if(aNull || bNull) {
				return aNull && bNull;
			}
			return (object)a == (object)b;
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			// Only a GameObject can be copied in this stub: passing a component fails the cast.
			// Unity also accepts a component, clones its whole game object and returns the copied
			// component.
			GameObject copy = CopyHierarchy((GameObject)original, map);
			foreach(KeyValuePair<Object, Object> pair in map) {
				if(pair.Key is Component && !(pair.Key is Transform)) {
					CopyFields(pair.Key, pair.Value, map);
				}
			}
			copy.name = original.name + "(Clone)";
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			EngineLoop.Awaken(copy);
			return copy;
		}

		static GameObject CopyHierarchy(GameObject original, Dictionary<Object, Object> map) {
			GameObject copy = new GameObject(original.name);
			copy.activeSelf = original.activeSelf;
			copy.tag = original.tag;
			copy.layer = original.layer;
			copy.hideFlags = original.hideFlags;
			copy.transform.localPosition = original.transform.localPosition;
			copy.transform.localRotation = original.transform.localRotation;
			copy.transform.localScale = original.transform.localScale;
			map[original] = copy;
			map[original.transform] = copy.transform;
			foreach(Component c in original.components) {
				if(!(c is Transform)) {
					Component cc = (Component)Activator.CreateInstance(c.GetType());
					cc.gameObject = copy;
					copy.components.Add(cc);
					map[c] = cc;
				}
			}
			foreach(Transform child in original.transform.children) {
				CopyHierarchy(child.gameObject, map).transform.Attach(copy.transform, false);
			}
			return copy;
		}

		// Engine components keep all their state; scripts keep what the serializer keeps: public
		// fields that aren't [NonSerialized]. References inside the copied hierarchy point to the copy.
		static void CopyFields(object from, object to, Dictionary<Object, Object> map) {
			foreach(FieldInfo f in SerializedFields(from.GetType(), true)) {
				f.SetValue(to, CopyValue(f.GetValue(from), map, 0));
			}
		}

		internal static IEnumerable<FieldInfo> SerializedFields(Type type, bool engineState) {
			for(Type t = type; t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType) {
				bool engine = t.Assembly == typeof(Object).Assembly;
				foreach(FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
					// A private field marked [SerializeField] is neither copied nor filled here,
					// though Unity's serializer keeps it.
					if(!f.IsNotSerialized && (f.IsPublic || (engine && engineState))) {
						yield return f;
					}
				}
			}
		}

		static object CopyValue(object value, Dictionary<Object, Object> map, int depth) {
			Object o = value as Object;
			if((object)o != null) {
				Object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			if(value == null || value is string || value.GetType().IsValueType || depth > 7) {
				return value;
			}
			if(value is Array) {
				Array src = (Array)value;
				Array dst = Array.CreateInstance(src.GetType().GetElementType(), src.Length);
				for(int i = 0; i < src.Length; i++) {
					dst.SetValue(CopyValue(src.GetValue(i), map, depth + 1), i);
				}
				return dst;
			}
			if(value is IList && value.GetType().IsGenericType) {
				IList dst = (IList)Activator.CreateInstance(value.GetType());
				foreach(object item in (IList)value) {
					dst.Add(CopyValue(item, map, depth + 1));
				}
				return dst;
			}
			if(value.GetType().IsSerializable) {
				object dst = Activator.CreateInstance(value.GetType(), true);
				CopyFields(value, dst, map);
				return dst;
			}
			return value;
		}

		// As the serializer leaves them, a script's public lists, arrays and [Serializable] class
		// fields start as empty instances.
		internal static void FillSerializedFields(object obj, int depth) {
			foreach(FieldInfo f in SerializedFields(obj.GetType(), false)) {
				Type t = f.FieldType;
				if(f.GetValue(obj) != null || depth > 7 || t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) {
					continue;
				}
				object value = null;
				if(t.IsArray) {
					value = Array.CreateInstance(t.GetElementType(), 0);
				}
				else if(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
					value = Activator.CreateInstance(t);
				}
				else if(t.IsSerializable && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null) {
					value = Activator.CreateInstance(t);
					FillSerializedFields(value, depth + 1);
				}
				f.SetValue(obj, value);
			}
		}

		public static void Destroy(Object obj) {
			if(obj != null) {
				EngineLoop.pendingDestroys.Add(obj);
			}
		}

		public static void DestroyImmediate(Object obj) {
			if(obj == null) {
				return;
			}
			GameObject go = obj as GameObject;
			if(go != null) {
				foreach(Transform child in go.transform.children.ToArray()) {
					DestroyImmediate(child.gameObject);
				}
				foreach(Component c in go.components.ToArray()) {
					DestroyComponent(c);
				}
				if(go.transform.parent != null) {
					go.transform.parent.children.Remove(go.transform);
				}
				EngineLoop.objects.Remove(go);
			}
			else if(obj is Component) {
				// A Transform is silently left alone here, while Unity refuses to destroy it and
				// reports an error.
				if(!(obj is Transform)) {
					DestroyComponent((Component)obj);
				}
				return;
			}
			obj.destroyed = true;
		}

		static void DestroyComponent(Component c) {
			MonoBehaviour mb = c as MonoBehaviour;
			if(mb != null && mb.awoken) {
				// Only OnDestroy is sent here; Unity first sends OnDisable to a behaviour that was
				// enabled.
				EngineLoop.Send(mb, "OnDestroy");
			}
			c.gameObject.components.Remove(c);
			c.destroyed = true;
		}

		public static Object[] FindObjectsOfType(Type type) {
			List<Component> found = new List<Component>();
			foreach(GameObject go in EngineLoop.objects) {
				if(go.inScene && go.activeInHierarchy) {
					found.AddRange(go.components.FindAll(c => type.IsInstanceOfType(c)));
				}
			}
			// Only components are searched, so asking for GameObject gives an empty array, unlike
			// Unity, which also finds game objects.
			Object[] result = (Object[])Array.CreateInstance(type, found.Count);
			found.ToArray().CopyTo(result, 0);
			return result;
		}
	}

	public class GameObject : Object {
		internal List<Component> components = new List<Component>();
		internal bool prefab;
		public string tag = "Untagged";
		public int layer;
		public bool activeSelf { get; internal set; }
		public Transform transform { get; private set; }

		public GameObject() : this("New Game Object") {
		}

		public GameObject(string name) {
			this.name = name;
			activeSelf = true;
			transform = new Transform();
			transform.gameObject = this;
			components.Add(transform);
			EngineLoop.objects.Add(this);
		}

		internal GameObject root { get { return transform.parent == null ? this : transform.parent.gameObject.root; } }
		internal bool inScene { get { return !destroyed && !root.prefab; } }
		internal bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public T GetComponent<T>() {
			foreach(Component c in components) {
				if(c is T && !c.destroyed) {
					return (T)(object)c;
				}
			}
			return default(T);
		}

		public Component GetComponentInChildren(Type type) {
			return Array.Find(GetComponentsInChildren<Component>(), c => type.IsInstanceOfType(c));
		}

		public T[] GetComponentsInChildren<T>() {
			return GetAll<T>(false).ToArray();
		}

		public T AddComponent<T>() where T : Component {
			T c = (T)Activator.CreateInstance(typeof(T));
			c.gameObject = this;
			if(c is MonoBehaviour) {
				FillSerializedFields(c, 0);
			}
			components.Add(c);
			if(inScene && activeInHierarchy) {
				EngineLoop.Awaken(c);
			}
			return c;
		}

		public void SetActive(bool value) {
			if(value == activeSelf) {
				return;
			}
			activeSelf = value;
			if(value) {
				EngineLoop.Awaken(this);
			}
			else {
				foreach(MonoBehaviour mb in GetAll<MonoBehaviour>()) {
					// No OnDisable is sent here, as Unity does when it deactivates an object; only
					// the enable flag and the coroutines are cleared.
					mb.enableSent = false;
					EngineLoop.coroutines.RemoveAll(co => co.owner == mb);
				}
			}
		}

		// The components of this object and its children: with all, active or not; else only the live
		// ones on active objects.
		internal List<T> GetAll<T>(bool all = true) {
			List<T> found = new List<T>();
			if(!all && !activeInHierarchy) {
				return found;
			}
			foreach(Component c in components) {
				if(c is T && (all || !c.destroyed)) {
					found.Add((T)(object)c);
				}
			}
			foreach(Transform child in transform.children) {
				found.AddRange(child.gameObject.GetAll<T>(all));
			}
			return found;
		}

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
	}
}

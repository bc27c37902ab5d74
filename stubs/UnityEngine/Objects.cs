// Stand-in for Unity's engine (UnityEngine): objects, components, transforms, messages and coroutines.
// Not Unity's code; written from the project's callers, plain, with only the members they use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace AOT {
	[AttributeUsage(AttributeTargets.Method)]
	public class MonoPInvokeCallbackAttribute : Attribute {
		public MonoPInvokeCallbackAttribute(Type type) {}
	}
}

namespace UnityEngine {
	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute {}
	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute {}
	[AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute {}
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
	public class ContextMenu : Attribute {
		/// <summary>
		/// The item name is dropped here, while Unity's attribute keeps it as the label of the menu
		/// item.
		/// </summary>
		public ContextMenu(string itemName) {}
	}
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public class RequireComponent : Attribute {
		internal Type type;
		public RequireComponent(Type requiredComponent) { type = requiredComponent; }
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Object {
		string m_Name = "";
		internal bool m_Destroyed;

		public string name {
			get { Component c = this as Component; return c != null && c.m_GameObject != null ? c.m_GameObject.name : m_Name; }
			set { Component c = this as Component; if (c != null && c.m_GameObject != null) c.m_GameObject.name = value; else m_Name = value; }
		}

		public static bool operator ==(Object x, Object y) {
			bool xNull = (object)x == null || x.m_Destroyed, yNull = (object)y == null || y.m_Destroyed;
			if (xNull || yNull) return xNull && yNull;
			return ReferenceEquals(x, y);
		}
		public static bool operator !=(Object x, Object y) { return !(x == y); }
		public static implicit operator bool(Object o) { return (object)o != null && !o.m_Destroyed; }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		// Meshes, materials and textures copy themselves; other assets are shared.
		internal virtual Object CloneAsset() { return (Object)MemberwiseClone(); }

		public static void DestroyImmediate(Object obj) {
			if (!obj) return;
			if (obj is GameObject go) go.Destroy();
			else if (obj is Component c) c.m_GameObject.RemoveComponent(c);
			else obj.m_Destroyed = true;
		}

		public static Object Instantiate(Object original) {
			if (original is GameObject go) return Cloner.Clone(go);
			if (original is Component c) return Cloner.Clone(c.m_GameObject).GetComponentAt(c.m_GameObject.m_Components.IndexOf(c));
			Object copy = original.CloneAsset();
			copy.m_Destroyed = false;
			return copy;
		}

		public static Object[] FindObjectsOfType(Type type) {
			List<Object> found = new List<Object>();
			foreach (GameObject go in GameObject.s_Scene.ToArray()) {
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go.m_Components) {
					if (type.IsInstanceOfType(c)) found.Add(c);
				}
			}
			return found.ToArray();
		}
	}

	public class Component : Object {
		internal GameObject m_GameObject;
		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject.transform; } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
	}

	public class Behaviour : Component {
		/// <summary>
		/// A plain flag: changing it sends no OnEnable or OnDisable as Unity's setter does; a
		/// disabled behaviour only drops out of the player loop.
		/// </summary>
		public bool enabled { get; set; } = true;
	}

	public class ScriptableObject : Object {}

	// A running coroutine; what it last yielded decides when it goes on.
	public sealed class Coroutine {
		internal IEnumerator routine;
		internal string methodName;
		internal int lastStep;
		internal bool done;

		/// <summary>
		/// Only a WWW or an inner Coroutine is waited for; any other yielded value resumes on the
		/// next frame, so a wait object Unity would honour, such as a WaitForSeconds, gives no
		/// delay here.
		/// </summary>
		internal bool Ready() {
			object wait = routine.Current;
			if (wait is WWW www) return www.isDone;
			if (wait is Coroutine inner) return inner.done;
			return lastStep < Player.frameCount;
		}

		internal void Step(MonoBehaviour owner) {
			lastStep = Player.frameCount;
			try {
				done = !routine.MoveNext();
			} catch (Exception e) {
				done = true;
				Debug.LogException(e, owner);
			}
		}
	}

	public class MonoBehaviour : Behaviour {
		// Every behaviour in the order it was added; the player loop runs them in that order.
		internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		public bool useGUILayout { get; set; } = true;
		internal bool m_Awoken, m_Started;
		internal readonly List<Coroutine> m_Coroutines = new List<Coroutine>();

		public Coroutine StartCoroutine(IEnumerator routine) {
			if (!gameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { routine = routine };
			co.Step(this);
			if (!co.done) m_Coroutines.Add(co);
			return co;
		}

		public void StopCoroutine(string methodName) {
			foreach (Coroutine co in m_Coroutines) {
				if (co.methodName == methodName) co.done = true;
			}
			m_Coroutines.RemoveAll(co => co.done);
		}

		internal void StepCoroutines() {
			foreach (Coroutine co in m_Coroutines.ToArray()) {
				if (!co.done && co.Ready()) co.Step(this);
			}
			m_Coroutines.RemoveAll(co => co.done);
		}

		internal void StopAllCoroutines() {
			foreach (Coroutine co in m_Coroutines) co.done = true;
			m_Coroutines.Clear();
		}

		// Calls a parameterless message such as Awake, Start, Update or OnGUI; false when the class has none.
		internal bool Call(string message) {
			MethodInfo m = Messages.Find(GetType(), message, null, false);
			if (m == null) return false;
			try {
				object result = m.Invoke(this, null);
				if (result is IEnumerator routine) StartCoroutine(routine);
			} catch (TargetInvocationException e) {
				Debug.LogException(e.InnerException, this);
			}
			return true;
		}

		internal void Wake() {
			if (m_Awoken) return;
			m_Awoken = true;
			Call("Awake");
		}
	}

	// Finds message methods by name (public or not, along the base classes) and caches them.
	static class Messages {
		static readonly Dictionary<string, MethodInfo> cache = new Dictionary<string, MethodInfo>();
		const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		// With an argument, an overload taking its exact type wins, then one it is assignable to,
		// then one without parameters.
		internal static MethodInfo Find(Type type, string name, object arg, bool hasArg) {
			string key = type.FullName + ":" + name + ":" + (hasArg ? (arg == null ? "null" : arg.GetType().FullName) : "");
			if (cache.TryGetValue(key, out MethodInfo found)) return found;
			MethodInfo exact = null, assignable = null, none = null;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
				foreach (MethodInfo m in t.GetMethods(All)) {
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length == 0) {
						if (none == null) none = m;
					} else if (ps.Length == 1 && hasArg) {
						Type p = ps[0].ParameterType;
						if (arg != null && p == arg.GetType()) {
							if (exact == null) exact = m;
						} else if (arg == null ? !p.IsValueType : p.IsInstanceOfType(arg)) {
							if (assignable == null) assignable = m;
						}
					}
				}
			}
			found = exact ?? assignable ?? none;
			cache[key] = found;
			return found;
		}
	}

	public sealed class GameObject : Object {
		internal static readonly List<GameObject> s_Scene = new List<GameObject>();
		internal readonly List<Component> m_Components = new List<Component>();
		internal bool m_ActiveSelf = true;
		internal bool isAsset;
		readonly Transform m_Transform;
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") {}
		public GameObject(string name) {
			this.name = name;
			m_Transform = (Transform)Attach(typeof(Transform));
			s_Scene.Add(this);
		}

		public Transform transform { get { return m_Transform; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		internal bool activeInHierarchy {
			get { return !m_Destroyed && m_ActiveSelf && (m_Transform.parent == null || m_Transform.parent.gameObject.activeInHierarchy); }
		}

		public bool active {
			get { return activeInHierarchy; }
			set { SetActive(value, false); }
		}

		public void SetActiveRecursively(bool state) { SetActive(state, true); }

		void SetActive(bool state, bool recursive) {
			m_ActiveSelf = state;
			if (recursive) {
				foreach (Transform child in m_Transform.m_Children.ToArray()) child.gameObject.SetActive(state, true);
			}
			if (state) WakeTree();
			else StopTree();
		}

		// Behaviours on an object that becomes active in the hierarchy get their Awake then.
		internal void WakeTree() {
			if (!activeInHierarchy || isAsset) return;
			foreach (Component c in m_Components.ToArray()) {
				if (c is MonoBehaviour mb) mb.Wake();
			}
			foreach (Transform child in m_Transform.m_Children.ToArray()) child.gameObject.WakeTree();
		}

		void StopTree() {
			foreach (Component c in m_Components) {
				if (c is MonoBehaviour mb) mb.StopAllCoroutines();
			}
			foreach (Transform child in m_Transform.m_Children) child.gameObject.StopTree();
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(string className) {
			Type type = FindType(className);
			if (type == null) {
				Debug.LogError("Can't add component because class '" + className + "' doesn't exist!");
				return null;
			}
			return AddComponent(type);
		}

		public Component AddComponent(Type componentType) {
			if (componentType == null || componentType.IsAbstract || !typeof(Component).IsAssignableFrom(componentType)) {
				Debug.LogError("Can't add component: " + componentType + " is not a component class");
				return null;
			}
			foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true)) {
				if (GetComponentAt(req.type) == null && !req.type.IsAbstract) AddComponent(req.type);
			}
			Component c = Attach(componentType);
			if (c is MonoBehaviour mb && activeInHierarchy && !isAsset) mb.Wake();
			return c;
		}

		internal Component Attach(Type componentType) {
			Component c = (Component)Activator.CreateInstance(componentType, true);
			c.m_GameObject = this;
			m_Components.Add(c);
			if (c is MonoBehaviour mb) MonoBehaviour.s_Behaviours.Add(mb);
			return c;
		}

		static Type FindType(string className) {
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies()) {
				Type type = assembly.GetType(className);
				if (type != null) return type;
				Type[] types;
				try { types = assembly.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types; }
				foreach (Type t in types) {
					if (t != null && t.Name == className && typeof(Component).IsAssignableFrom(t)) return t;
				}
			}
			return null;
		}

		internal Component GetComponentAt(int index) { return m_Components[index]; }
		internal Component GetComponentAt(Type type) {
			foreach (Component c in m_Components) {
				if (type.IsInstanceOfType(c)) return c;
			}
			return null;
		}

		public T GetComponent<T>() {
			foreach (Component c in m_Components) {
				if (c is T t) return t;
			}
			return default(T);
		}

		public Component GetComponent(string type) {
			foreach (Component c in m_Components) {
				for (Type t = c.GetType(); t != null; t = t.BaseType) {
					if (t.Name == type) return c;
				}
			}
			return null;
		}

		internal T[] GetComponents<T>() {
			List<T> list = new List<T>();
			foreach (Component c in m_Components) {
				if (c is T t) list.Add(t);
			}
			return list.ToArray();
		}

		internal void RemoveComponent(Component c) {
			// Destroying a Transform is ignored silently here, while Unity refuses it with a
			// logged error.
			if (c is Transform) return;
			if (c is MonoBehaviour mb) {
				// Only OnDestroy is sent; Unity sends OnDisable first to an enabled behaviour, and
				// nothing here ever sends OnEnable or OnDisable.
				if (mb.m_Awoken) mb.Call("OnDestroy");
				mb.StopAllCoroutines();
				MonoBehaviour.s_Behaviours.Remove(mb);
			}
			m_Components.Remove(c);
			c.m_Destroyed = true;
		}

		internal void Destroy() {
			foreach (Transform child in m_Transform.m_Children.ToArray()) child.gameObject.Destroy();
			foreach (Component c in m_Components.ToArray()) RemoveComponent(c);
			m_Transform.parent = null;
			m_Transform.m_Destroyed = true;
			m_Destroyed = true;
			s_Scene.Remove(this);
		}

		/// <summary>
		/// Matches the whole name only; Unity's Find also reads a name containing '/' as a path
		/// through the hierarchy.
		/// </summary>
		public static GameObject Find(string name) {
			foreach (GameObject go in s_Scene) {
				if (go.name == name && go.activeInHierarchy) return go;
			}
			return null;
		}

		/// <summary>
		/// An unknown tag just finds nothing here, while Unity throws when the tag is not defined
		/// in its tag list.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) {
			foreach (GameObject go in s_Scene) {
				if (go.tag == tag && go.activeInHierarchy) return go;
			}
			return null;
		}

		public void SendMessage(string methodName, object value) {
			SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		}

		// Calls the method on every behaviour of this object, starting it as a coroutine when it
		// returns IEnumerator; inactive objects get no messages.
		public void SendMessage(string methodName, object value, SendMessageOptions options) {
			if (!activeInHierarchy) return;
			bool received = false;
			foreach (Component c in m_Components.ToArray()) {
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || !mb) continue;
				MethodInfo m = Messages.Find(mb.GetType(), methodName, value, true);
				if (m == null) continue;
				received = true;
				object result;
				try {
					result = m.Invoke(mb, m.GetParameters().Length == 0 ? null : new object[] { value });
				} catch (TargetInvocationException e) {
					Debug.LogException(e.InnerException, mb);
					continue;
				}
				if (result is IEnumerator routine) mb.StartCoroutine(routine);
			}
			if (!received && options == SendMessageOptions.RequireReceiver) {
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}
	}

	public class Transform : Component {
		Vector3 m_LocalPosition, m_LocalEuler, m_LocalScale = new Vector3(1, 1, 1);
		Transform m_Parent;
		internal readonly List<Transform> m_Children = new List<Transform>();

		public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
		public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }
		// Euler angles are kept as written, so they read back unchanged.
		public Vector3 localEulerAngles { get { return m_LocalEuler; } set { m_LocalEuler = value; } }

		internal Matrix4x4 localToWorldMatrix {
			get {
				Matrix4x4 local = Matrix4x4.TRS(m_LocalPosition, Quaternion.Euler(m_LocalEuler.x, m_LocalEuler.y, m_LocalEuler.z), m_LocalScale);
				return m_Parent == null ? local : m_Parent.localToWorldMatrix * local;
			}
		}

		internal Quaternion rotation {
			get {
				Quaternion local = Quaternion.Euler(m_LocalEuler.x, m_LocalEuler.y, m_LocalEuler.z);
				return m_Parent == null ? local : m_Parent.rotation * local;
			}
		}

		public Vector3 position {
			get { return m_Parent == null ? m_LocalPosition : m_Parent.localToWorldMatrix.MultiplyPoint3x4(m_LocalPosition); }
			set { m_LocalPosition = m_Parent == null ? value : m_Parent.localToWorldMatrix.inverse.MultiplyPoint3x4(value); }
		}

		bool parentRotated {
			get { return m_Parent != null && Mathf.Abs(m_Parent.rotation.w) < 0.999999f; }
		}

		/// <summary>
		/// With an unrotated parent the written angles come back as is; Unity stores a rotation and
		/// reads angles back in the 0 to 360 range, so -90 would read as 270 there.
		/// </summary>
		public Vector3 eulerAngles {
			get { return parentRotated ? rotation.eulerAngles : m_LocalEuler; }
			set { m_LocalEuler = parentRotated ? (Quaternion.Inverse(m_Parent.rotation) * Quaternion.Euler(value.x, value.y, value.z)).eulerAngles : value; }
		}

		// A new parent keeps the world position, as in Unity.
		public Transform parent {
			get { return m_Parent; }
			set {
				if (value == m_Parent) return;
				Vector3 world = position;
				if (m_Parent != null) m_Parent.m_Children.Remove(this);
				m_Parent = value;
				if (value != null) value.m_Children.Add(this);
				position = world;
				if (value != null) gameObject.WakeTree();
			}
		}

		public int childCount { get { return m_Children.Count; } }
		public int GetChildCount() { return m_Children.Count; }
		public Transform GetChild(int index) { return m_Children[index]; }
	}

	// Instantiate: copies a GameObject tree with its components. Fields Unity would serialize
	// (public, or marked SerializeField) are copied; references into the copied tree point at the
	// copies; other fields keep their initial values. Awake runs once the copy is whole.
	static class Cloner {
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static GameObject Clone(GameObject source) {
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject copy = CopyTree(source, null, map);
			copy.name = source.name + "(Clone)";
			// A snapshot: copying a data object adds it to the map.
			foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map)) {
				if (pair.Key is Component from && !(from is Transform)) CopyFields(from, pair.Value, from.GetType(), map);
			}
			copy.WakeTree();
			return copy;
		}

		static GameObject CopyTree(GameObject source, Transform parent, Dictionary<object, object> map) {
			GameObject go = new GameObject(source.name);
			go.tag = source.tag;
			go.m_ActiveSelf = source.m_ActiveSelf;
			map[source] = go;
			map[source.transform] = go.transform;
			go.transform.parent = parent;
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localEulerAngles = source.transform.localEulerAngles;
			go.transform.localScale = source.transform.localScale;
			foreach (Component c in source.m_Components) {
				if (!(c is Transform)) map[c] = go.Attach(c.GetType());
			}
			foreach (Transform child in source.transform.m_Children) CopyTree(child.gameObject, go.transform, map);
			return go;
		}

		static void CopyFields(object from, object to, Type type, Dictionary<object, object> map) {
			// The loop stops at the first class from this stub's own assembly, so nothing is
			// copied into built-in components such as a GUIText; they keep their defaults, while
			// Unity's Instantiate copies their settings.
			for (Type t = type; t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(Fields)) {
					bool serialized = (f.IsPublic && !f.IsNotSerialized) || f.IsDefined(typeof(SerializeField), false);
					if (serialized && !f.IsInitOnly && !f.IsLiteral) f.SetValue(to, CopyValue(f.GetValue(from), map));
				}
			}
		}

		static object CopyValue(object value, Dictionary<object, object> map) {
			// A delegate is shared with the copy; Unity does not serialize delegates, so its copy
			// keeps the value the new component was built with.
			if (value == null || value is string || value is Delegate || value.GetType().IsValueType) return value;
			if (map.TryGetValue(value, out object mapped)) return mapped;
			if (value is Object) return value;
			if (value is Array array) {
				Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
				return copy;
			}
			if (value is IList list && value.GetType().IsGenericType) {
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list) copy.Add(CopyValue(item, map));
				return copy;
			}
			// A serializable data object (GUIContent, GUIStyle, RectOffset, ...) is copied field by
			// field; anything else, such as a System.Type, is shared.
			Type type = value.GetType();
			// An object of a class not marked serializable is shared with the copy here, while
			// Unity skips such a field and leaves the copy's own initial value.
			if (type.Assembly != typeof(Object).Assembly && (!type.IsSerializable || value is MemberInfo)) return value;
			object clone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(value, null);
			map[value] = clone;
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(Fields)) {
					if (!f.IsLiteral) f.SetValue(clone, CopyValue(f.GetValue(value), map));
				}
			}
			return clone;
		}
	}
}

// Stands in for Unity's object model: Object, GameObject, Component, Behaviour, MonoBehaviour and coroutine yields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Each GameObject adds itself to Engine.objects when it is constructed, and activation changes
	/// and new components are passed to Engine.Refresh or Engine.Sync. Instantiate clones in two
	/// passes. First CopyTree builds every object and records each original against its clone. Then
	/// CopyFields copies field values through that map, so references into the hierarchy point at
	/// the copies.
	/// </summary>
	public class Object
	{
		string objectName = string.Empty;
		internal bool destroyed;

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		// A destroyed object counts as null, as in Unity.
		public static implicit operator bool(Object o)
		{
			return !ReferenceEquals(o, null) && !o.destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = !a;
			bool bNull = !b;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			return ReferenceEquals(this, other) || other == null && destroyed;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		/// <summary>
		/// Unity writes the type's full name, as in UnityEngine.Camera, while this stub writes only
		/// the short name.
		/// </summary>
		public override string ToString()
		{
			return name + " (" + GetType().Name + ")";
		}

		public static void Destroy(Object obj, float t = 0f)
		{
			if (obj)
			{
				Engine.Destroy(obj, t);
			}
		}

		public static T[] FindObjectsOfType<T>(bool includeInactive = false) where T : Object
		{
			List<T> found = new List<T>();
			foreach (GameObject go in Engine.objects)
			{
				if (includeInactive ? go.transform.root.gameObject.isPrefab : !go.activeInHierarchy)
				{
					continue;
				}
				if (go is T g)
				{
					found.Add(g);
				}
				foreach (Component c in go.components)
				{
					if (c is T t)
					{
						found.Add(t);
					}
				}
			}
			return found.ToArray();
		}

		// Clones a GameObject's hierarchy (or a component's GameObject's) into the scene; references
		// inside the hierarchy point at the clones.
		public static T Instantiate<T>(T original) where T : Object
		{
			if (original is GameObject || original is Component)
			{
				GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
				Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
				GameObject root = CopyTree(source, null, map);
				root.name = source.name + "(Clone)";
				foreach (KeyValuePair<Object, Object> pair in map)
				{
					if (pair.Key is Component c && !(c is Transform))
					{
						CopyFields(c, (Component)pair.Value, map);
					}
				}
				Engine.Refresh(root);
				return (T)map[original];
			}
			// An object that is neither a GameObject nor a Component gets a shallow copy of every
			// field, not Unity's copy of its serialized fields only.
			T copy = (T)original.MemberwiseClone();
			copy.name = original.name + "(Clone)";
			return copy;
		}

		static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(source.name);
			go.tag = source.tag;
			go.layer = source.layer;
			go.active = source.active;
			Transform t = go.transform;
			t.localPosition = source.transform.localPosition;
			t.localRotation = source.transform.localRotation;
			t.localScale = source.transform.localScale;
			if (parent != null)
			{
				t.parentT = parent;
				parent.children.Add(t);
			}
			map[source] = go;
			map[source.transform] = t;
			foreach (Component c in source.components)
			{
				if (!(c is Transform))
				{
					Component clone = (Component)Activator.CreateInstance(c.GetType(), true);
					clone.gameObject = go;
					go.components.Add(clone);
					map[c] = clone;
				}
			}
			foreach (Transform child in source.transform.children)
			{
				CopyTree(child.gameObject, t, map);
			}
			return go;
		}

		// The stand-in's own types copy every field; game scripts copy what Unity serializes.
		static void CopyFields(Component source, Component clone, Dictionary<Object, Object> map)
		{
			for (Type type = source.GetType(); type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component); type = type.BaseType)
			{
				bool own = type.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// Unlike Unity, this test does not look at the field's type. Public Dictionary
					// or HashSet fields are therefore copied, and an instance of a serializable
					// class is shared with the clone instead of being given its own copy.
					bool serialized = (f.IsPublic && !f.IsDefined(typeof(NonSerializedAttribute)) || f.IsDefined(typeof(SerializeField)))
						&& !f.IsInitOnly && !typeof(Delegate).IsAssignableFrom(f.FieldType);
					if (own || serialized)
					{
						f.SetValue(clone, CopyValue(f.GetValue(source), map));
					}
				}
			}
			if (source is Behaviour b)
			{
				((Behaviour)clone).isEnabled = b.isEnabled;
			}
		}

		static object CopyValue(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o)
			{
				return map.TryGetValue(o, out Object clone) ? clone : o;
			}
			if (value is Array array)
			{
				Array copy = (Array)array.Clone();
				for (int i = 0; i < copy.Length; i++)
				{
					copy.SetValue(CopyValue(array.GetValue(i), map), i);
				}
				return copy;
			}
			if (value == null || !value.GetType().IsGenericType)
			{
				return value;
			}
			Type kind = value.GetType().GetGenericTypeDefinition();
			if (kind == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in (IList)value)
				{
					copy.Add(CopyValue(item, map));
				}
				return copy;
			}
			if (kind == typeof(Dictionary<,>) || kind == typeof(HashSet<>))
			{
				return Activator.CreateInstance(value.GetType(), value);
			}
			return value;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true;
		internal bool isPrefab;

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			transform.gameObject = this;
			components.Add(transform);
			Engine.objects.Add(this);
		}

		public Transform transform { get; }
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public bool activeSelf { get { return active; } }

		// Objects under a prefab root are out of the scene.
		public bool activeInHierarchy
		{
			get
			{
				Transform p = transform.parentT;
				return !destroyed && active && (p == null ? !isPrefab : p.gameObject.activeInHierarchy);
			}
		}

		// Active along the hierarchy, in the scene or in a prefab.
		internal bool ActiveInTree
		{
			get { return active && (transform.parentT == null || transform.parentT.gameObject.ActiveInTree); }
		}

		public bool CompareTag(string tag)
		{
			return this.tag == tag;
		}

		public void SetActive(bool value)
		{
			if (active != value)
			{
				active = value;
				Engine.Refresh(this);
			}
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			Component c = (Component)Activator.CreateInstance(componentType, true);
			c.gameObject = this;
			components.Add(c);
			Engine.Sync(c);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
			{
				if (c is T t)
				{
					return t;
				}
			}
			return default(T);
		}

		public T[] GetComponents<T>()
		{
			List<T> found = new List<T>();
			foreach (Component c in components)
			{
				if (c is T t)
				{
					found.Add(t);
				}
			}
			return found.ToArray();
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			T[] all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> found = new List<T>();
			Collect(this, includeInactive, found);
			return found.ToArray();
		}

		static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
		{
			if (includeInactive || go.ActiveInTree)
			{
				foreach (Component c in go.components)
				{
					if (c is T t)
					{
						found.Add(t);
					}
				}
			}
			foreach (Transform child in go.transform.children)
			{
				Collect(child.gameObject, includeInactive, found);
			}
		}

		public static GameObject Find(string name)
		{
			// Unity's Find also reads a name with slashes as a path through the hierarchy, but
			// here the name must equal one object's name.
			return Engine.objects.Find(go => go.name == name && go.activeInHierarchy);
		}

		// Calls the method on every MonoBehaviour of the object, enabled or not.
		public void SendMessage(string methodName, object value = null)
		{
			foreach (Component c in components.ToArray())
			{
				if (c is MonoBehaviour && !c.destroyed)
				{
					Engine.Call(c, methodName, value);
				}
			}
		}
	}

	public class Component : Object
	{
		internal bool awoken;
		internal bool started;
		internal bool enableSent;

		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }

		public string tag
		{
			get { return gameObject.tag; }
			set { gameObject.tag = value; }
		}

		public override string name
		{
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public bool CompareTag(string tag)
		{
			return gameObject.tag == tag;
		}

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}

		public T[] GetComponents<T>()
		{
			return gameObject.GetComponents<T>();
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			return gameObject.GetComponentInChildren<T>(includeInactive);
		}
	}

	public class Behaviour : Component
	{
		internal bool isEnabled = true;

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled != value)
				{
					isEnabled = value;
					Engine.Sync(this);
				}
			}
		}

		public bool isActiveAndEnabled
		{
			get { return isEnabled && gameObject.activeInHierarchy; }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public void Invoke(string methodName, float time)
		{
			Engine.AddTimer(this, methodName, time, 0f);
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Engine.AddTimer(this, methodName, time, repeatRate);
		}

		public void CancelInvoke()
		{
			Engine.timers.RemoveAll(t => ReferenceEquals(t.owner, this));
		}

		public void CancelInvoke(string methodName)
		{
			Engine.timers.RemoveAll(t => ReferenceEquals(t.owner, this) && t.method == methodName);
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Engine.StartCoroutine(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			return Engine.StartCoroutine(this, (IEnumerator)Engine.Call(this, methodName, value), methodName);
		}

		public void StopCoroutine(string methodName)
		{
			Engine.StopCoroutines(co => ReferenceEquals(co.owner, this) && co.methodName == methodName);
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}
	}

	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal bool done;
		// What it waits for: the last yielded value, the frame of that yield, and for its kind the
		// time, end-of-frame pass or coroutine to wait for.
		internal object waiting;
		internal int frame;
		internal double until;
		internal int endPass;
		internal Coroutine child;
	}
}

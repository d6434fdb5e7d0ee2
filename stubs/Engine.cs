// Stands in for Unity's player loop. Engine is the stand-in's own class (not Unity's): the host builds
// scenes and prefabs with it and runs frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal sealed class Timer
		{
			internal MonoBehaviour owner;
			internal string method;
			internal double due;
			internal float rate;
		}

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Timer> timers = new List<Timer>();
		internal static string activeScene = string.Empty;
		static readonly List<Component> pendingStarts = new List<Component>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<Object, double>> doomed = new List<KeyValuePair<Object, double>>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();
		static string pendingScene;
		static bool inFrame;
		static int frame;
		static int endPass;
		static double fixedTime;
		// Times within this count as reached, so 0.1 s is five frames of 0.02 s despite rounding.
		const double Slack = 1e-6;

		public static void Run(int frames, float frameSeconds = 0.02f)
		{
			for (int i = 0; i < frames; i++)
			{
				inFrame = true;
				try
				{
					Frame(frameSeconds);
				}
				finally
				{
					inFrame = false;
					Time.inFixedStep = false;
				}
			}
		}

		static void Frame(float seconds)
		{
			frame++;
			Time.realNow += seconds;
			Time.frameDelta = seconds * Time.timeScale;
			Time.now += Time.frameDelta;
			RunStarts();
			fixedTime += Time.frameDelta;
			// Unlike Unity, which limits the fixed steps per frame by Time.maximumDeltaTime, this
			// runs every fixed step the frame's time covers, however long the frame is.
			while (fixedTime >= Time.fixedDeltaTime - Slack)
			{
				fixedTime -= Time.fixedDeltaTime;
				Time.inFixedStep = true;
				Broadcast("FixedUpdate");
				Physics.Step(Time.fixedDeltaTime);
				Time.inFixedStep = false;
			}
			Broadcast("Update");
			RunTimers();
			RunCoroutines(false);
			foreach (Animator a in Live<Animator>())
			{
				if (a.isActiveAndEnabled)
				{
					a.Tick(Time.deltaTime);
				}
			}
			DG.Tweening.DOTween.Tick(Time.deltaTime);
			Broadcast("LateUpdate");
			endPass++;
			RunCoroutines(true);
			RunDestroys();
			if (pendingScene != null)
			{
				string scene = pendingScene;
				pendingScene = null;
				LoadSceneNow(scene);
			}
		}

		// Destroys everything (OnDestroy runs) and clears the clock, timers, tweens, contacts and scenes.
		public static void Reset()
		{
			try
			{
				DestroyRoots(go => true);
			}
			finally
			{
				objects.Clear();
				timers.Clear();
				pendingStarts.Clear();
				coroutines.Clear();
				doomed.Clear();
				scenes.Clear();
				activeScene = string.Empty;
				pendingScene = null;
				frame = 0;
				endPass = 0;
				fixedTime = 0;
				Time.Reset();
				LayerMask.Reset();
				Random.Reset();
				DG.Tweening.DOTween.KillAll();
				Physics.Reset();
			}
		}

		// A prefab root: it and the objects parented under it stay out of the scene until Instantiate.
		public static GameObject NewPrefab(string name)
		{
			GameObject go = new GameObject(name);
			go.isPrefab = true;
			return go;
		}

		public static void NameLayer(int layer, string name)
		{
			LayerMask.names[layer] = name;
		}

		// Registers a scene's builder and makes it the active scene; LoadScene runs the builder again.
		public static void AddScene(string name, Action build)
		{
			scenes[name] = build;
			activeScene = name;
		}

		// Components of T on scene objects active in hierarchy (enabled, for Behaviours).
		internal static List<T> Live<T>() where T : Component
		{
			List<T> live = new List<T>();
			foreach (GameObject go in objects)
			{
				if (go.activeInHierarchy)
				{
					foreach (Component c in go.components)
					{
						if (c is T t && (!(c is Behaviour b) || b.isEnabled))
						{
							live.Add(t);
						}
					}
				}
			}
			return live;
		}

		internal static void LoadScene(string name)
		{
			if (inFrame)
			{
				pendingScene = name;
			}
			else
			{
				LoadSceneNow(name);
			}
		}

		static void LoadSceneNow(string name)
		{
			Action build = scenes[name];
			DestroyRoots(go => !go.isPrefab);
			activeScene = name;
			build();
		}

		// Newest first, so objects made later go before the ones they may lean on.
		static void DestroyRoots(Func<GameObject, bool> which)
		{
			for (int i = objects.Count - 1; i >= 0; i--)
			{
				if (i < objects.Count && objects[i].transform.parentT == null && which(objects[i]))
				{
					DestroyNow(objects[i]);
				}
			}
		}

		// Runs Awake and OnEnable or OnDisable for a component whose object or enabled state changed.
		internal static void Sync(Component c)
		{
			if (c is Transform)
			{
				return;
			}
			if (!c.awoken && !c.destroyed && c.gameObject.activeInHierarchy)
			{
				c.awoken = true;
				pendingStarts.Add(c);
				Send(c, "Awake");
			}
			bool live = !c.destroyed && c.gameObject.activeInHierarchy;
			bool on = live && (!(c is Behaviour b) || b.isEnabled);
			if (on && !c.enableSent)
			{
				c.enableSent = true;
				Send(c, "OnEnable");
			}
			else if (!on && c.enableSent)
			{
				c.enableSent = false;
				Send(c, "OnDisable");
			}
			if (!live)
			{
				StopCoroutines(co => ReferenceEquals(co.owner, c));
			}
		}

		// Syncs every component of the object and its children.
		internal static void Refresh(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				Sync(c);
			}
			foreach (Transform child in go.transform.children.ToArray())
			{
				Refresh(child.gameObject);
			}
		}

		static void RunStarts()
		{
			foreach (Component c in pendingStarts.ToArray())
			{
				if (c.destroyed)
				{
					pendingStarts.Remove(c);
				}
				else if (c.gameObject.activeInHierarchy && (!(c is Behaviour b) || b.isEnabled))
				{
					pendingStarts.Remove(c);
					c.started = true;
					if (Send(c, "Start") is IEnumerator routine && c is MonoBehaviour mb)
					{
						StartCoroutine(mb, routine, null);
					}
				}
			}
		}

		// Sends a message to every started, live component that has it.
		static void Broadcast(string message)
		{
			List<Component> list = new List<Component>();
			foreach (GameObject go in objects)
			{
				if (go.activeInHierarchy)
				{
					foreach (Component c in go.components)
					{
						if (c.started && Find(c.GetType(), message, false) != null)
						{
							list.Add(c);
						}
					}
				}
			}
			foreach (Component c in list)
			{
				if (!c.destroyed && c.gameObject.activeInHierarchy && (!(c is Behaviour b) || b.isEnabled))
				{
					Send(c, message);
				}
			}
		}

		internal static void AddTimer(MonoBehaviour owner, string method, float delay, float rate)
		{
			timers.Add(new Timer { owner = owner, method = method, due = Time.now + delay, rate = rate });
		}

		static void RunTimers()
		{
			foreach (Timer t in timers.OrderBy(t => t.due).ToArray())
			{
				while (t.due <= Time.now + Slack && timers.Contains(t))
				{
					if (t.rate > 0f)
					{
						t.due += t.rate;
					}
					else
					{
						timers.Remove(t);
					}
					Send(t.owner, t.method);
				}
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			Coroutine co = new Coroutine { owner = owner, routine = routine, methodName = methodName };
			coroutines.Add(co);
			Step(co);
			return co;
		}

		internal static void StopCoroutines(Predicate<Coroutine> which)
		{
			foreach (Coroutine co in coroutines.FindAll(which))
			{
				co.done = true;
				coroutines.Remove(co);
			}
		}

		// Runs the coroutine to its next yield and notes what it waits for.
		static void Step(Coroutine co)
		{
			bool more;
			try
			{
				more = co.routine.MoveNext();
			}
			catch
			{
				StopCoroutines(c => c == co);
				// The failing coroutine is stopped and the exception is rethrown to the caller,
				// whereas Unity logs it and stops only that coroutine.
				throw;
			}
			if (!more)
			{
				StopCoroutines(c => c == co);
				// Whoever waits on it goes on at once.
				foreach (Coroutine parent in coroutines.FindAll(c => c.child == co))
				{
					Step(parent);
				}
				return;
			}
			object y = co.routine.Current;
			co.waiting = y;
			co.frame = frame;
			co.child = null;
			if (y is WaitForSeconds wait)
			{
				co.until = Time.now + wait.seconds;
			}
			else if (y is WaitForEndOfFrame)
			{
				co.endPass = endPass;
			}
			else if (y is Coroutine other)
			{
				co.child = other;
			}
			else if (y is IEnumerator nested)
			{
				co.child = StartCoroutine(co.owner, nested, null);
			}
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.done)
				{
					continue;
				}
				bool ready;
				if (co.waiting is WaitForEndOfFrame)
				{
					ready = endOfFrame && endPass > co.endPass;
				}
				else if (endOfFrame)
				{
					ready = false;
				}
				else if (co.child != null)
				{
					ready = co.child.done;
				}
				else if (co.waiting is WaitForSeconds)
				{
					ready = frame > co.frame && Time.now + Slack >= co.until;
				}
				else
				{
					ready = frame > co.frame;
				}
				if (ready)
				{
					Step(co);
				}
			}
		}

		internal static void Destroy(Object obj, float delay)
		{
			doomed.Add(new KeyValuePair<Object, double>(obj, Time.now + delay));
		}

		static void RunDestroys()
		{
			List<KeyValuePair<Object, double>> due;
			while ((due = doomed.FindAll(d => d.Value <= Time.now + Slack)).Count > 0)
			{
				doomed.RemoveAll(d => d.Value <= Time.now + Slack);
				foreach (KeyValuePair<Object, double> d in due)
				{
					DestroyNow(d.Key);
				}
			}
		}

		static void DestroyNow(Object obj)
		{
			if (obj.destroyed)
			{
				return;
			}
			if (obj is GameObject go)
			{
				List<GameObject> tree = new List<GameObject>();
				Gather(go, tree);
				foreach (GameObject g in tree)
				{
					foreach (Component c in g.components.ToArray())
					{
						Disable(c);
					}
				}
				foreach (GameObject g in tree)
				{
					foreach (Component c in g.components.ToArray())
					{
						Finish(c);
					}
					g.destroyed = true;
					objects.Remove(g);
				}
				go.transform.parentT?.children.Remove(go.transform);
			}
			else if (obj is Component c)
			{
				// Destroying a Transform is ignored silently here, while Unity refuses it with an
				// error.
				if (!(c is Transform))
				{
					Disable(c);
					Finish(c);
					c.gameObject.components.Remove(c);
				}
			}
			else
			{
				obj.destroyed = true;
			}
		}

		static void Gather(GameObject go, List<GameObject> tree)
		{
			tree.Add(go);
			foreach (Transform child in go.transform.children)
			{
				Gather(child.gameObject, tree);
			}
		}

		static void Disable(Component c)
		{
			if (c.enableSent)
			{
				c.enableSent = false;
				Send(c, "OnDisable");
			}
		}

		static void Finish(Component c)
		{
			if (c.awoken && !(c is Transform))
			{
				Send(c, "OnDestroy");
			}
			c.destroyed = true;
			pendingStarts.Remove(c);
			timers.RemoveAll(t => ReferenceEquals(t.owner, c));
			StopCoroutines(co => ReferenceEquals(co.owner, c));
		}

		// Sends a lifecycle message (no arguments) if the component has it; returns what it returned.
		static object Send(Component c, string message)
		{
			MethodInfo m = Find(c.GetType(), message, false);
			// Exceptions from a sent message escape unwrapped and end Run, unlike Unity, which
			// logs an exception from a script callback and goes on with the frame.
			return m == null ? null : m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, null, null);
		}

		// Calls a method by name, of any visibility, with no parameter or with the value.
		internal static object Call(Component c, string method, object value)
		{
			MethodInfo m = Find(c.GetType(), method, value != null) ?? Find(c.GetType(), method, value == null);
			if (m == null)
			{
				return null;
			}
			ParameterInfo[] p = m.GetParameters();
			object[] args = null;
			if (p.Length == 1)
			{
				bool fits = value != null && p[0].ParameterType.IsInstanceOfType(value);
				if (!fits && value != null)
				{
					return null;
				}
				args = new object[] { fits || !p[0].ParameterType.IsValueType ? value : Activator.CreateInstance(p[0].ParameterType) };
			}
			return m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, args, null);
		}

		// The most derived instance method of that name with no parameter (or with one).
		static MethodInfo Find(Type type, string name, bool oneParameter)
		{
			MethodInfo[] found;
			if (!methods.TryGetValue((type, name), out found))
			{
				List<MethodInfo> list = new List<MethodInfo>();
				for (Type t = type; t != null && t != typeof(Component); t = t.BaseType)
				{
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1)
						{
							list.Add(m);
						}
					}
				}
				found = list.ToArray();
				methods[(type, name)] = found;
			}
			foreach (MethodInfo m in found)
			{
				if (m.GetParameters().Length == (oneParameter ? 1 : 0))
				{
					return m;
				}
			}
			return null;
		}
	}
}

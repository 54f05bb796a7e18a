// Stand-in for the Unity engine (not the engine itself): the scene's objects and the frame loop that runs the scripts' messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class Engine
	{
		// Scene objects in creation order (prefab assets are not listed)
		internal static readonly List<GameObject> objects = new List<GameObject>();
		// Awoken components that have Start, Update, FixedUpdate or LateUpdate
		static readonly List<Component> scripts = new List<Component>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly List<Doomed> doomed = new List<Doomed>();

		internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static string pendingScene;
		internal static bool pendingAdditive;
		internal static string sceneName;

		// While a scene is built, no message runs: Awake and OnEnable come when the build ends
		internal static bool building;
		// While a prefab is built, new objects are assets
		internal static int assetDepth;

		sealed class Invocation
		{
			public MonoBehaviour owner;
			public string name;
			public double at;
		}

		sealed class Doomed
		{
			public Object obj;
			public double at;
		}

		sealed class Messages
		{
			public MethodInfo start, update, fixedUpdate, lateUpdate;
		}

		static readonly Dictionary<Type, Messages> messages = new Dictionary<Type, Messages>();
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

		internal static void AddObject(GameObject go)
		{
			if (assetDepth > 0)
				go.isAsset = true;
			else
				objects.Add(go);
		}

		// Scripts run only on scene objects, outside a scene build
		static bool Live(GameObject go) { return !building && !go.isAsset && !go.destroyed; }

		// ---- messages

		// The method by name on the type or its bases (public or not), taking at most maxParams;
		// with several, the one taking `prefer` parameters
		internal static MethodInfo FindMethod(Type type, string name, int maxParams, int prefer = 0)
		{
			var key = (type, name, maxParams * 2 + prefer);
			if (methods.TryGetValue(key, out MethodInfo found))
				return found;
			for (Type t = type; found == null && !IsCore(t); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					int n = m.GetParameters().Length;
					if (m.Name != name || n > maxParams || m.IsGenericMethodDefinition)
						continue;
					if (found == null || n == prefer)
						found = m;
				}
			methods[key] = found;
			return found;
		}

		static bool IsCore(Type t)
		{
			return t == null || t == typeof(object) || t == typeof(Object) || t == typeof(Component)
				|| t == typeof(Behaviour) || t == typeof(MonoBehaviour);
		}

		static Messages MessagesOf(Type type)
		{
			if (!messages.TryGetValue(type, out Messages m))
			{
				m = new Messages
				{
					start = FindMethod(type, "Start", 0),
					update = FindMethod(type, "Update", 0),
					fixedUpdate = FindMethod(type, "FixedUpdate", 0),
					lateUpdate = FindMethod(type, "LateUpdate", 0)
				};
				messages[type] = m;
			}
			return m;
		}

		// Calls a script's method; what it throws is logged and the engine goes on
		internal static object Call(object target, MethodInfo m, object arg)
		{
			object[] args = null;
			ParameterInfo[] ps = m.GetParameters();
			if (ps.Length == 1)
			{
				Type pt = ps[0].ParameterType;
				args = new object[] { arg == null && pt.IsValueType ? Activator.CreateInstance(pt) : arg };
			}
			try
			{
				return m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
			}
			catch (ArgumentException e)
			{
				Debug.LogError("Failed to call function " + m.Name + " of class " + m.DeclaringType.Name + ": " + e.Message);
			}
			return null;
		}

		static void Send(Component c, string message)
		{
			MethodInfo m = FindMethod(c.GetType(), message, 0);
			if (m != null)
				Call(c, m, null);
		}

		static bool IsEnabled(Component c) { return !(c is Behaviour b) || b.m_Enabled; }

		// The component's object is active: Awake the first time, then OnEnable when enabled
		internal static void Enable(Component c)
		{
			GameObject go = c.m_GameObject;
			if (!Live(go) || c.destroyed)
				return;
			if (!c.awoken)
			{
				c.awoken = true;
				Messages m = MessagesOf(c.GetType());
				if (m.start != null || m.update != null || m.fixedUpdate != null || m.lateUpdate != null)
					scripts.Add(c);
				Send(c, "Awake");
			}
			if (!c.on && IsEnabled(c) && !c.destroyed && go.activeInHierarchy)
			{
				c.on = true;
				Send(c, "OnEnable");
			}
		}

		static void Disable(Component c)
		{
			if (c.on)
			{
				c.on = false;
				Send(c, "OnDisable");
			}
			if (c is MonoBehaviour mb)
				StopAllCoroutines(mb);
		}

		// go has become active in the hierarchy
		static void Activate(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				if (!go.activeInHierarchy)
					return;
				Enable(c);
			}
			foreach (Transform child in go.m_Transform.children.ToArray())
				if (child.m_GameObject.m_ActiveSelf && go.activeInHierarchy)
					Activate(child.m_GameObject);
		}

		static void Deactivate(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
				Disable(c);
			foreach (Transform child in go.m_Transform.children.ToArray())
				Deactivate(child.m_GameObject);
		}

		// After SetActive or SetParent: was tells whether go was active in the hierarchy before
		internal static void ActiveChanged(GameObject go, bool was)
		{
			if (!Live(go))
				return;
			bool now = go.activeInHierarchy;
			if (now && !was)
				Activate(go);
			else if (!now && was)
				Deactivate(go);
		}

		// A new tree (Instantiate) enters the scene
		internal static void Added(GameObject root)
		{
			if (Live(root) && root.activeInHierarchy)
				Activate(root);
		}

		internal static void EnabledChanged(Behaviour b)
		{
			GameObject go = b.m_GameObject;
			if (go is null || !Live(go) || !b.awoken || b.destroyed || !go.activeInHierarchy)
				return;
			if (b.m_Enabled && !b.on)
			{
				b.on = true;
				Send(b, "OnEnable");
			}
			else if (!b.m_Enabled && b.on)
			{
				b.on = false;
				Send(b, "OnDisable");
			}
		}

		internal static void BroadcastMessage(GameObject go, string name, object arg, SendMessageOptions options)
		{
			bool received = false;
			if (go.activeInHierarchy)
				Broadcast(go, name, arg, ref received);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + name + " has no receiver!");
		}

		static void Broadcast(GameObject go, string name, object arg, ref bool received)
		{
			foreach (Component c in go.components.ToArray())
			{
				if (!(c is MonoBehaviour) || c.destroyed)
					continue;
				MethodInfo m = FindMethod(c.GetType(), name, 1, arg == null ? 0 : 1);
				if (m != null)
				{
					received = true;
					Call(c, m, arg);
				}
			}
			foreach (Transform child in go.m_Transform.children.ToArray())
				if (child.m_GameObject.m_ActiveSelf)
					Broadcast(child.m_GameObject, name, arg, ref received);
		}

		internal static GameObject Find(string name)
		{
			bool rooted = name.StartsWith("/");
			string[] parts = name.Split('/', StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length == 0)
				return null;
			foreach (GameObject go in objects)
			{
				if (go.destroyed || go.name != parts[parts.Length - 1] || !go.activeInHierarchy)
					continue;
				Transform t = go.m_Transform;
				bool ok = true;
				for (int i = parts.Length - 2; ok && i >= 0; i--)
				{
					t = t.m_Parent;
					ok = !(t is null) && t.name == parts[i];
				}
				if (ok && (!rooted || t.m_Parent is null))
					return go;
			}
			return null;
		}

		// ---- coroutines and Invoke

		internal static Coroutine StartCoroutine(MonoBehaviour mb, string methodName, object value)
		{
			MethodInfo m = FindMethod(mb.GetType(), methodName, 1, value == null ? 0 : 1);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			if (!CanStart(mb))
				return null;
			return StartCoroutine(mb, (IEnumerator)Call(mb, m, value), methodName);
		}

		static bool CanStart(MonoBehaviour mb)
		{
			if (mb.m_GameObject.activeInHierarchy)
				return true;
			Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
			return false;
		}

		// Runs to its first yield at once
		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string methodName)
		{
			if (routine == null || !CanStart(mb))
				return null;
			Coroutine co = new Coroutine { owner = mb, routine = routine, methodName = methodName };
			coroutines.Add(co);
			Step(co);
			return co;
		}

		static void Step(Coroutine co)
		{
			bool more;
			try
			{
				more = co.routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				more = false;
			}
			if (!more)
				co.done = true;
			if (co.done)
				return;
			object y = co.routine.Current;
			co.waitFor = y;
			co.frame = Time.frameCount;
			// Both wait kinds end by the same clock, Time.now, which only Frame advances by dt,
			// whereas Unity times WaitForSecondsRealtime by unscaled real time.
			if (y is WaitForSeconds w)
				co.until = Time.now + w.seconds;
			else if (y is WaitForSecondsRealtime r)
				co.until = Time.now + r.seconds;
		}

		// After Update (endOfFrame false): those that yielded null, a wait that is over or a finished
		// operation in an earlier frame. At the end of the frame: those that yielded WaitForEndOfFrame.
		static void RunCoroutines(bool endOfFrame)
		{
			if (coroutines.Count == 0)
				return;
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.done)
					continue;
				object y = co.waitFor;
				bool ready;
				if (endOfFrame)
					ready = y is WaitForEndOfFrame;
				else if (y is WaitForEndOfFrame || co.frame >= Time.frameCount)
					ready = false;
				else if (y is WaitForSeconds || y is WaitForSecondsRealtime)
					ready = Time.now >= co.until;
				else if (y is AsyncOperation op)
					ready = op.isDone;
				else
					ready = true;
				if (ready)
					Step(co);
			}
			coroutines.RemoveAll(c => c.done);
		}

		internal static void StopCoroutines(MonoBehaviour mb, string methodName)
		{
			foreach (Coroutine co in coroutines)
				if (ReferenceEquals(co.owner, mb) && co.methodName == methodName)
					co.done = true;
		}

		static void StopAllCoroutines(MonoBehaviour mb)
		{
			foreach (Coroutine co in coroutines)
				if (ReferenceEquals(co.owner, mb))
					co.done = true;
		}

		internal static void Invoke(MonoBehaviour mb, string name, float time)
		{
			if (FindMethod(mb.GetType(), name, 0) == null)
			{
				Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + name + " couldn't be called.");
				return;
			}
			invokes.Add(new Invocation { owner = mb, name = name, at = Time.now + time });
		}

		internal static void CancelInvoke(MonoBehaviour mb, string name)
		{
			invokes.RemoveAll(i => ReferenceEquals(i.owner, mb) && i.name == name);
		}

		// Due calls in time order; they go on while the object is inactive, not once it is destroyed
		static void RunInvokes()
		{
			if (invokes.Count == 0)
				return;
			invokes.RemoveAll(i => i.owner.destroyed);
			foreach (Invocation i in invokes.Where(i => i.at <= Time.now).OrderBy(i => i.at).ToList())
			{
				if (!invokes.Remove(i) || i.owner.destroyed)
					continue;
				Call(i.owner, FindMethod(i.owner.GetType(), i.name, 0), null);
			}
		}

		// ---- destruction

		internal static void Destroy(Object obj, float t)
		{
			if (obj is null || obj.destroyed)
				return;
			doomed.Add(new Doomed { obj = obj, at = Time.now + t });
		}

		static void ProcessDestroys()
		{
			if (doomed.Count == 0)
				return;
			List<Doomed> due = doomed.FindAll(d => d.at <= Time.now);
			doomed.RemoveAll(d => d.at <= Time.now);
			foreach (Doomed d in due)
				DestroyNow(d.obj);
			objects.RemoveAll(g => g.destroyed);
		}

		static void DestroyNow(Object o)
		{
			if (o.destroyed)
				return;
			if (o is GameObject go)
			{
				if (Live(go) && go.activeInHierarchy)
					Deactivate(go);
				Transform t = go.m_Transform;
				if (!(t.m_Parent is null))
					t.m_Parent.children.Remove(t);
				t.m_Parent = null;
				Kill(go);
			}
			else if (o is Transform)
				Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
			else if (o is Component c)
			{
				Disable(c);
				if (c.awoken)
					Send(c, "OnDestroy");
				c.destroyed = true;
				c.m_GameObject.components.Remove(c);
			}
			else
				o.destroyed = true;
		}

		static void Kill(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				if (c.awoken)
					Send(c, "OnDestroy");
				c.destroyed = true;
				if (c is MonoBehaviour mb)
					StopAllCoroutines(mb);
			}
			foreach (Transform child in go.m_Transform.children.ToArray())
				Kill(child.m_GameObject);
			go.destroyed = true;
		}

		// ---- scenes and frames

		// Destroys the scene's objects (with OnDisable and OnDestroy)
		static void ClearScene()
		{
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && go.m_Transform.m_Parent is null)
					DestroyNow(go);
			objects.RemoveAll(g => g.destroyed);
			scripts.Clear();
			coroutines.Clear();
			invokes.Clear();
			doomed.Clear();
		}

		// build makes the scene's objects; then each active one gets Awake and OnEnable
		internal static void LoadScene(Action build, string name, bool additive)
		{
			if (!additive)
				ClearScene();
			sceneName = name;
			int first = objects.Count;
			building = true;
			try
			{
				build();
			}
			finally
			{
				building = false;
			}
			foreach (GameObject go in objects.GetRange(first, objects.Count - first))
				if (!go.destroyed && go.m_Transform.m_Parent is null && go.m_ActiveSelf)
					Activate(go);
		}

		// One frame: Start, FixedUpdate steps, Update, Invoke, coroutines, LateUpdate, destruction, end of frame
		internal static void Frame(float dt)
		{
			if (pendingScene != null)
			{
				string n = pendingScene;
				pendingScene = null;
				LoadScene(scenes[n], n, pendingAdditive);
			}
			Time.frameCount++;
			Time.frameDelta = dt;
			Time.now += dt;
			scripts.RemoveAll(c => c.destroyed);
			CallStarts();
			// Fixed steps repeat until the fixed clock catches up with Time.now, with no limit on
			// how many run in one frame, whereas Unity clamps a long frame by
			// Time.maximumDeltaTime and so limits the catch-up; a dt of 1 with a fixed step of
			// 0.02 gives 50 FixedUpdate passes here.
			while (Time.fixedNow + Time.fixedDeltaTime <= Time.now + 1e-7)
			{
				Time.fixedNow += Time.fixedDeltaTime;
				Time.inFixedStep = true;
				try
				{
					Run(m => m.fixedUpdate);
				}
				finally
				{
					Time.inFixedStep = false;
				}
			}
			CallStarts();
			Run(m => m.update);
			RunInvokes();
			RunCoroutines(false);
			Run(m => m.lateUpdate);
			ProcessDestroys();
			RunCoroutines(true);
			ProcessDestroys();
			Input.touches = new Touch[0];
		}

		static void CallStarts()
		{
			foreach (Component c in scripts.ToArray())
				if (!c.started && c.on && !c.destroyed)
				{
					c.started = true;
					MethodInfo m = MessagesOf(c.GetType()).start;
					if (m != null)
						Call(c, m, null);
				}
		}

		static void Run(Func<Messages, MethodInfo> pick)
		{
			foreach (Component c in scripts.ToArray())
			{
				if (!c.on || !c.started || c.destroyed)
					continue;
				MethodInfo m = pick(MessagesOf(c.GetType()));
				if (m != null)
					Call(c, m, null);
			}
		}

		// Everything back to a fresh start; the objects are dropped without a message
		internal static void Reset()
		{
			building = false;
			assetDepth = 0;
			foreach (GameObject go in objects)
			{
				go.destroyed = true;
				foreach (Component c in go.components)
					c.destroyed = true;
			}
			objects.Clear();
			scripts.Clear();
			coroutines.Clear();
			invokes.Clear();
			doomed.Clear();
			scenes.Clear();
			pendingScene = null;
			sceneName = null;
			Resources.assets.Clear();
			Time.Reset();
			Input.Reset();
			Application.Reset();
			PlayerPrefs.Reset();
			Random.Reset();
			Physics2D.Reset();
			Audio.AudioMixerSnapshot.Reset();
			Debug.isDebugBuild = false;
			Screen.width = 1080;
			Screen.height = 1920;
		}
	}
}

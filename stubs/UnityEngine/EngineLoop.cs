// Stand-in for the Unity engine (UnityEngine): not Unity's code; written for this project so that the
// game's scripts build and run on plain .NET. The frame loop that the host drives (Unity has no such
// API), the life-cycle messages, coroutines, time and input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
	public static class EngineLoop
	{
		/// <summary>
		/// Time advances only by the step the host passes, one thirtieth of a second unless given,
		/// however much real time passes, unlike Unity, where deltaTime follows the measured frame
		/// time.
		/// </summary>
		const float FrameTime = 1f / 30f;
		const int AWAKE = 0, ON_ENABLE = 1, START = 2, UPDATE = 3, LATE_UPDATE = 4, ON_DISABLE = 5, ON_DESTROY = 6;
		/// <summary>
		/// Only these seven life-cycle messages are sent; FixedUpdate, OnGUI and Unity's other
		/// messages are never called here.
		/// </summary>
		static readonly string[] s_MessageNames = { "Awake", "OnEnable", "Start", "Update", "LateUpdate", "OnDisable", "OnDestroy" };
		static readonly Dictionary<Type, MethodInfo[]> s_LifeCycle = new Dictionary<Type, MethodInfo[]>();
		static readonly Dictionary<(Type, string), MethodInfo> s_Messages = new Dictionary<(Type, string), MethodInfo>();

		internal static readonly List<GameObject> s_Objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		static readonly List<Object> s_PendingDestroy = new List<Object>();
		static string s_PendingScene;
		static bool s_InFrame;
		internal static int s_TemplateDepth;
		internal static int s_Suppress;

		// Raised at the end of Reset, so that singletons in other assemblies can clear themselves.
		public static event Action OnReset;

		// One frame: Start (once), Update, coroutines, LateUpdate, then the destroys asked for in the frame.
		public static void Step(float deltaTime = FrameTime)
		{
			Time.s_DeltaTime = deltaTime;
			Time.s_Time += Time.s_DeltaTime;
			Time.s_FrameCount++;
			s_InFrame = true;
			try
			{
				MonoBehaviour[] behaviours = s_Behaviours.ToArray();
				foreach (MonoBehaviour mb in behaviours)
				{
					if (Runnable(mb) && !mb.m_Started)
					{
						mb.m_Started = true;
						Send(mb, START);
					}
				}
				foreach (MonoBehaviour mb in behaviours)
				{
					if (Runnable(mb))
					{
						Send(mb, UPDATE);
					}
				}
				foreach (Coroutine co in s_Coroutines.ToArray())
				{
					co.Tick();
				}
				s_Coroutines.RemoveAll(c => c.m_Done);
				foreach (MonoBehaviour mb in behaviours)
				{
					if (Runnable(mb))
					{
						Send(mb, LATE_UPDATE);
					}
				}
			}
			finally
			{
				s_InFrame = false;
			}
			for (int i = 0; i < s_PendingDestroy.Count; ++i)
			{
				DestroyNow(s_PendingDestroy[i]);
			}
			s_PendingDestroy.Clear();
			if (null != s_PendingScene)
			{
				string scene = s_PendingScene;
				s_PendingScene = null;
				LoadScene(scene);
			}
			s_Objects.RemoveAll(o => o.m_Destroyed);
			s_Behaviours.RemoveAll(b => b.m_Destroyed);
		}

		public static void Run(float seconds, float deltaTime = FrameTime)
		{
			int frames = (int)Math.Ceiling(seconds / deltaTime - 1e-4);
			for (int i = 0; i < frames; ++i)
			{
				Step(deltaTime);
			}
		}

		// Steps frames, sleeping about 1 ms between them so that replies from other threads can arrive.
		// Gives up once both the real and the engine time passed the timeout.
		public static bool RunUntil(Func<bool> condition, float timeoutSeconds = 10f)
		{
			Stopwatch watch = Stopwatch.StartNew();
			double engineSeconds = 0;
			while (!condition())
			{
				if (watch.Elapsed.TotalSeconds >= timeoutSeconds && engineSeconds >= timeoutSeconds)
				{
					return false;
				}
				Step();
				engineSeconds += FrameTime;
				Thread.Sleep(1);
			}
			return true;
		}

		// Destroys every object (OnDestroy runs) and clears time and the engine's static state.
		public static void Reset()
		{
			s_InFrame = false;
			s_Suppress = 0;
			s_TemplateDepth = 0;
			s_PendingScene = null;
			for (int pass = 0; pass < 3 && s_Objects.Count > 0; ++pass)
			{
				foreach (GameObject go in s_Objects.ToArray())
				{
					if (null == (object)go.m_Transform.m_Parent)
					{
						DestroyNow(go);
					}
				}
				s_Objects.RemoveAll(o => o.m_Destroyed);
			}
			foreach (GameObject go in s_Objects)
			{
				go.m_Destroyed = true;
				go.m_Components.ForEach(c => c.m_Destroyed = true);
			}
			s_Objects.Clear();
			s_Behaviours.Clear();
			s_Coroutines.Clear();
			s_PendingDestroy.Clear();
			Time.Reset();
			Random.InitState(Random.DefaultSeed);
			Camera.s_Main = null;
			Input.mousePosition = Vector3.zero;
			PlayerPrefs.s_Data = null;
			Resources.ClearCache();
			SceneManagement.SceneManager.s_Name = "";
			OnReset?.Invoke();
		}

		static bool Runnable(MonoBehaviour mb)
		{
			return !mb.m_Destroyed && mb.m_Enabled && mb.m_Awoken && mb.m_GameObject.activeInHierarchy;
		}

		internal static Component AddComponent(GameObject go, Type type, bool require)
		{
			if (null == type || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
			{
				Debug.LogError("AddComponent: " + type + " is not a component that can be added.");
				return null;
			}
			if (typeof(Transform).IsAssignableFrom(type))
			{
				if (type == typeof(RectTransform) && !(go.m_Transform is RectTransform))
				{
					go.ReplaceTransform();
				}
				return go.m_Transform;
			}
			if (require)
			{
				AddRequired(go, type);
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_GameObject = go;
			go.m_Components.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (null != (object)mb && !go.m_Template)
			{
				s_Behaviours.Add(mb);
				if (0 == s_Suppress && go.activeInHierarchy)
				{
					Wake(mb);
				}
			}
			return c;
		}

		// Honours [RequireComponent]: adds what the type needs and the object lacks.
		internal static void AddRequired(GameObject go, Type type)
		{
			foreach (RequireComponent attribute in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (null == go.GetComponent(attribute.m_Type))
				{
					AddComponent(go, attribute.m_Type, true);
				}
			}
		}

		internal static void ActiveChanged(GameObject go, bool wasActive)
		{
			bool active = go.activeInHierarchy;
			if (0 == s_Suppress && active != wasActive)
			{
				if (active)
				{
					Activate(go);
				}
				else
				{
					Deactivate(go);
				}
			}
		}

		// Awake (first time) and OnEnable, top-down, for an object that became active in the hierarchy.
		internal static void Activate(GameObject go)
		{
			foreach (Component c in go.m_Components.ToArray())
			{
				if (c is MonoBehaviour mb && !mb.m_Destroyed && go.activeInHierarchy)
				{
					Wake(mb);
				}
			}
			foreach (Transform child in go.m_Transform.m_Children.ToArray())
			{
				if (child.m_GameObject.m_ActiveSelf && go.activeInHierarchy)
				{
					Activate(child.m_GameObject);
				}
			}
		}

		// Awake the first time, then OnEnable unless Awake disabled, destroyed or deactivated it.
		static void Wake(MonoBehaviour mb)
		{
			if (!mb.m_Awoken)
			{
				mb.m_Awoken = true;
				Send(mb, AWAKE);
			}
			if (mb.m_Enabled && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy)
			{
				Send(mb, ON_ENABLE);
			}
		}

		static void Deactivate(GameObject go)
		{
			foreach (Component c in go.m_Components.ToArray())
			{
				if (c is MonoBehaviour mb && !mb.m_Destroyed)
				{
					if (mb.m_Awoken && mb.m_Enabled)
					{
						Send(mb, ON_DISABLE);
					}
					StopCoroutines(mb);
				}
			}
			foreach (Transform child in go.m_Transform.m_Children.ToArray())
			{
				if (child.m_GameObject.m_ActiveSelf)
				{
					Deactivate(child.m_GameObject);
				}
			}
		}

		internal static void EnabledChanged(Behaviour behaviour)
		{
			if (behaviour is MonoBehaviour mb && mb.m_Awoken && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy)
			{
				Send(mb, mb.m_Enabled ? ON_ENABLE : ON_DISABLE);
			}
		}

		// Inside a frame a destroy waits for the frame's end, as in Unity; from the host it happens at once.
		internal static void Destroy(Object obj)
		{
			if (Object.IsNull(obj))
			{
				return;
			}
			if (!s_InFrame)
			{
				DestroyNow(obj);
			}
			else if (!obj.m_PendingDestroy)
			{
				obj.m_PendingDestroy = true;
				s_PendingDestroy.Add(obj);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (Object.IsNull(obj))
			{
				return;
			}
			if (obj is GameObject go)
			{
				if (go.activeInHierarchy)
				{
					Deactivate(go);
				}
				DestroyTree(go);
				go.m_Transform.m_Parent?.m_Children.Remove(go.m_Transform);
				go.m_Transform.m_Parent = null;
			}
			else if (obj is Transform)
			{
				Debug.LogError("Destroying the Transform component is not permitted. Destroy the GameObject instead.");
			}
			else if (obj is Component c)
			{
				if (c is MonoBehaviour mb && mb.m_Awoken && mb.m_Enabled && c.m_GameObject.activeInHierarchy)
				{
					Send(mb, ON_DISABLE);
				}
				KillComponent(c);
				c.m_GameObject.m_Components.Remove(c);
			}
			else
			{
				obj.m_Destroyed = true;
			}
		}

		static void DestroyTree(GameObject go)
		{
			if (go.m_Destroyed)
			{
				return;
			}
			foreach (Transform child in go.m_Transform.m_Children.ToArray())
			{
				DestroyTree(child.m_GameObject);
			}
			foreach (Component c in go.m_Components.ToArray())
			{
				KillComponent(c);
			}
			go.m_Destroyed = true;
		}

		static void KillComponent(Component c)
		{
			if (c.m_Destroyed)
			{
				return;
			}
			if (c is MonoBehaviour mb)
			{
				if (mb.m_Awoken)
				{
					Send(mb, ON_DESTROY);
				}
				StopCoroutines(mb);
			}
			c.m_Destroyed = true;
		}

		internal static void LoadScene(string sceneName)
		{
			if (s_InFrame)
			{
				s_PendingScene = sceneName;
				return;
			}
			// Loading only destroys the root objects whose m_KeepOnLoad is unset and records the
			// name; no objects of the new scene are created. Outside a frame this happens at once,
			// unlike Unity, which loads the scene in the next frame.
			foreach (GameObject go in s_Objects.ToArray())
			{
				if (null == (object)go.m_Transform.m_Parent && !go.m_KeepOnLoad)
				{
					DestroyNow(go);
				}
			}
			s_Objects.RemoveAll(o => o.m_Destroyed);
			SceneManagement.SceneManager.s_Name = sceneName;
		}

		static void Send(MonoBehaviour mb, int message)
		{
			MethodInfo[] methods;
			if (!s_LifeCycle.TryGetValue(mb.GetType(), out methods))
			{
				methods = Array.ConvertAll(s_MessageNames, n => FindMethod(mb.GetType(), n, 0));
				s_LifeCycle[mb.GetType()] = methods;
			}
			if (null != methods[message])
			{
				Call(mb, methods[message], null);
			}
		}

		// Private or public instance methods, searched up the class hierarchy like Unity's messages.
		static MethodInfo FindMethod(Type type, string name, int maxParameters)
		{
			for (Type t = type; null != t && t != typeof(object); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= maxParameters)
					{
						return m;
					}
				}
			}
			return null;
		}

		// Exceptions are logged and swallowed, as Unity does, so one failing component doesn't stop the loop.
		static void Call(object target, MethodInfo method, object[] args)
		{
			try
			{
				method.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
			}
			catch (ArgumentException e)
			{
				Debug.LogException(e);
			}
		}

		internal static void Message(GameObject go, string name, object value)
		{
			foreach (Component c in go.m_Components.ToArray())
			{
				if (!(c is MonoBehaviour) || c.m_Destroyed)
				{
					continue;
				}
				MethodInfo method;
				if (!s_Messages.TryGetValue((c.GetType(), name), out method))
				{
					method = FindMethod(c.GetType(), name, 1);
					s_Messages[(c.GetType(), name)] = method;
				}
				if (null != method)
				{
					ParameterInfo[] parameters = method.GetParameters();
					Type type = parameters.Length > 0 ? parameters[0].ParameterType : null;
					Call(c, method, null == type ? null : new object[] { value ?? (type.IsValueType ? Activator.CreateInstance(type) : null) });
				}
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (null == routine)
			{
				throw new ArgumentNullException(nameof(routine));
			}
			if (!owner.m_GameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine(owner, routine);
			s_Coroutines.Add(co);
			co.Advance();
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine co in s_Coroutines)
			{
				if (ReferenceEquals(co.m_Owner, owner))
				{
					co.m_Done = true;
				}
			}
		}
	}

	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;

		public WaitForSeconds(float seconds)
		{
			m_Seconds = seconds;
		}
	}

	// A running routine: a stack of enumerators (a yielded IEnumerator runs nested) and what it waits for.
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour m_Owner;
		readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		internal bool m_Done;
		int m_ResumeFrame;
		double m_WaitUntil;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			m_Owner = owner;
			m_Stack.Push(routine);
		}

		internal void Tick()
		{
			if (m_Done)
			{
				return;
			}
			if (Object.IsNull(m_Owner) || !m_Owner.m_GameObject.activeInHierarchy)
			{
				m_Done = true;
			}
			else if (Time.s_FrameCount >= m_ResumeFrame && Time.s_Time >= m_WaitUntil)
			{
				Advance();
			}
		}

		internal void Advance()
		{
			while (!m_Done)
			{
				if (0 == m_Stack.Count)
				{
					m_Done = true;
					return;
				}
				IEnumerator top = m_Stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					m_Done = true;
					return;
				}
				if (!moved)
				{
					m_Stack.Pop();
					continue;
				}
				object yielded = top.Current;
				if (yielded is IEnumerator nested)
				{
					m_Stack.Push(nested);
					continue;
				}
				// Any other yielded value, a Coroutine included, waits one frame, and
				// WaitForSeconds also waits for its time; in Unity, yielding a Coroutine waits
				// until that routine finishes.
				m_ResumeFrame = Time.s_FrameCount + 1;
				m_WaitUntil = yielded is WaitForSeconds wait ? Time.s_Time + wait.m_Seconds : 0;
				return;
			}
		}
	}

	public static class Time
	{
		internal static double s_Time;
		internal static float s_DeltaTime;
		internal static int s_FrameCount;

		public static float time { get { return (float)s_Time; } }

		public static float deltaTime { get { return s_DeltaTime; } }

		public static int frameCount { get { return s_FrameCount; } }

		internal static void Reset()
		{
			s_Time = 0;
			s_DeltaTime = 0f;
			s_FrameCount = 0;
		}
	}

	// The mouse position is set by the host.
	public static class Input
	{
		/// <summary>
		/// Settable so the host can place the mouse; in Unity mousePosition is read-only and comes
		/// from the device.
		/// </summary>
		public static Vector3 mousePosition { get; set; }

		// Sends e.g. "OnMouseDown", "OnMouseDrag" or "OnMouseUp" to the target's components.
		public static void SendMouseEvent(GameObject target, string messageName)
		{
			if (target)
			{
				target.SendMessage(messageName, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}

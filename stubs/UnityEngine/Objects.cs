// Stand-in for the Unity engine (UnityEngine): not Unity's code; written for this project so that the
// game's scripts build and run on plain .NET. Objects, game objects and components.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal string m_Name = "";
		internal bool m_Destroyed;
		internal bool m_PendingDestroy;

		public virtual string name { get { return m_Name; } set { m_Name = value; } }

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public override bool Equals(object other)
		{
			return (other is Object || null == other) && this == (other as Object);
		}

		internal static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o.m_Destroyed;
		}

		public static bool operator ==(Object x, Object y)
		{
			if (ReferenceEquals(x, null))
			{
				return IsNull(y);
			}
			if (ReferenceEquals(y, null))
			{
				return IsNull(x);
			}
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y)
		{
			return !(x == y);
		}

		public static implicit operator bool(Object exists)
		{
			return !IsNull(exists);
		}

		public static void Destroy(Object obj)
		{
			EngineLoop.Destroy(obj);
		}

		public static void DontDestroyOnLoad(GameObject target)
		{
			target.m_KeepOnLoad = true;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (GameObject go in EngineLoop.s_Objects)
			{
				if (!go.activeInHierarchy)
				{
					continue;
				}
				foreach (Component c in go.m_Components)
				{
					if (c is T t && !c.m_Destroyed)
					{
						return t;
					}
				}
			}
			return null;
		}

		public static GameObject Instantiate(GameObject original)
		{
			return Clone(original, false, default(Vector3), default(Quaternion));
		}

		public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
		{
			return Clone(original, true, position, rotation);
		}

		// Copies the whole game object: components get a memberwise copy of their fields, with references
		// into the copied hierarchy pointed at the copies; Awake runs once all is set.
		static GameObject Clone(GameObject original, bool placed, Vector3 position, Quaternion rotation)
		{
			if (IsNull(original))
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject root;
			EngineLoop.s_Suppress++;
			try
			{
				root = CopyTree(original, map);
				root.m_Name = original.m_Name + "(Clone)";
				foreach (KeyValuePair<Object, Object> pair in map)
				{
					if (pair.Key is Component c && !(c is Transform))
					{
						CopyFields(c, (Component)pair.Value, map);
					}
				}
				Transform t = root.m_Transform;
				t.m_LocalPosition = placed ? position : original.m_Transform.position;
				t.m_LocalRotation = placed ? rotation : original.m_Transform.rotation;
				t.m_LocalScale = original.m_Transform.lossyScale;
			}
			finally
			{
				EngineLoop.s_Suppress--;
			}
			if (root.activeInHierarchy)
			{
				EngineLoop.Activate(root);
			}
			return root;
		}

		static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(source.m_Name);
			go.m_ActiveSelf = source.m_ActiveSelf;
			map[source] = go;
			foreach (Component c in source.m_Components)
			{
				Transform st = c as Transform;
				if (c.m_Destroyed)
				{
					continue;
				}
				if (null == st)
				{
					map[c] = EngineLoop.AddComponent(go, c.GetType(), false);
					continue;
				}
				if (st is RectTransform srt)
				{
					go.ReplaceTransform();
					((RectTransform)go.m_Transform).m_SizeDelta = srt.m_SizeDelta;
				}
				go.m_Transform.m_LocalPosition = st.m_LocalPosition;
				go.m_Transform.m_LocalRotation = st.m_LocalRotation;
				go.m_Transform.m_LocalScale = st.m_LocalScale;
				map[st] = go.m_Transform;
			}
			foreach (Transform child in source.m_Transform.m_Children)
			{
				CopyTree(child.m_GameObject, map).m_Transform.SetParent(go.m_Transform, false);
			}
			return go;
		}

		static void CopyFields(Component source, Component copy, Dictionary<Object, Object> map)
		{
			for (Type t = source.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				// Every instance field is read here, private ones too. Unity copies only public
				// fields and fields marked SerializeField.
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object value = f.GetValue(source);
					// An object of a class that Unity cannot serialize is not copied: the copy keeps its own.
					bool unserializable = value != null && !(value is Object || value is string || value is Array || value is IList || value.GetType().IsValueType || value.GetType().IsDefined(typeof(SerializableAttribute), false));
					if (!f.IsDefined(typeof(NonSerializedAttribute), false) && !typeof(Delegate).IsAssignableFrom(f.FieldType) && !unserializable)
					{
						// An instance of a Serializable class is assigned as it is, so the source
						// and the copy share it. Unity gives the copy its own instance.
						f.SetValue(copy, Remap(value, map));
					}
				}
			}
			if (source is Behaviour b)
			{
				((Behaviour)copy).m_Enabled = b.m_Enabled;
			}
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o)
			{
				return map.TryGetValue(o, out Object mapped) ? mapped : o;
			}
			if (value is Array array && array.Rank == 1)
			{
				Array copy = (Array)array.Clone();
				if (!array.GetType().GetElementType().IsValueType)
				{
					for (int i = 0; i < copy.Length; ++i)
					{
						copy.SetValue(Remap(array.GetValue(i), map), i);
					}
				}
				return copy;
			}
			if (value is IList list && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list)
				{
					copy.Add(Remap(item, map));
				}
				return copy;
			}
			return value;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal Transform m_Transform;
		internal bool m_ActiveSelf = true;
		internal bool m_Template;
		internal bool m_KeepOnLoad;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			m_Name = name;
			m_Template = EngineLoop.s_TemplateDepth > 0;
			m_Transform = new Transform();
			m_Transform.m_GameObject = this;
			m_Components.Add(m_Transform);
			if (!m_Template)
			{
				EngineLoop.s_Objects.Add(this);
			}
		}

		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (Type t in components)
			{
				AddComponent(t);
			}
		}

		public Transform transform { get { return m_Transform; } }

		public bool activeSelf { get { return m_ActiveSelf; } }

		// Prefab templates from Resources.Load are never active in the hierarchy: they are not in the scene.
		public bool activeInHierarchy { get { return !m_Template && !m_Destroyed && ActiveChain; } }

		internal bool ActiveChain
		{
			get
			{
				for (Transform t = m_Transform; null != (object)t; t = t.m_Parent)
				{
					if (!t.m_GameObject.m_ActiveSelf)
					{
						return false;
					}
				}
				return true;
			}
		}

		public void SetActive(bool value)
		{
			if (m_ActiveSelf != value)
			{
				bool was = activeInHierarchy;
				m_ActiveSelf = value;
				EngineLoop.ActiveChanged(this, was);
			}
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			return EngineLoop.AddComponent(this, componentType, true);
		}

		public T GetComponent<T>()
		{
			foreach (Component c in m_Components)
			{
				if (c is T t && !c.m_Destroyed)
				{
					return t;
				}
			}
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components)
			{
				if (type.IsInstanceOfType(c) && !c.m_Destroyed)
				{
					return c;
				}
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			foreach (Component c in m_Components)
			{
				if (c is T t && !c.m_Destroyed)
				{
					list.Add(t);
				}
			}
			return list.ToArray();
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			T[] all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			CollectInChildren(list, includeInactive);
			return list.ToArray();
		}

		void CollectInChildren<T>(List<T> list, bool includeInactive)
		{
			if (!includeInactive && !ActiveChain)
			{
				return;
			}
			foreach (Component c in m_Components)
			{
				if (c is T t && !c.m_Destroyed)
				{
					list.Add(t);
				}
			}
			foreach (Transform child in m_Transform.m_Children)
			{
				child.m_GameObject.CollectInChildren(list, includeInactive);
			}
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			SendMessage(methodName, null, options);
		}

		// Like Unity, an inactive object gets no messages. The callers all pass DontRequireReceiver.
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			// The options argument is ignored, so a missing receiver is never an error here. Unity
			// logs one under RequireReceiver.
			if (activeInHierarchy)
			{
				EngineLoop.Message(this, methodName, value);
			}
		}

		public static GameObject Find(string name)
		{
			return EngineLoop.s_Objects.Find(go => go.m_Name == name && go.activeInHierarchy);
		}

		// UI graphics need a RectTransform: the plain Transform is swapped for one in the same place.
		internal void ReplaceTransform()
		{
			Transform old = m_Transform;
			RectTransform rt = new RectTransform();
			rt.m_GameObject = this;
			rt.m_Parent = old.m_Parent;
			rt.m_Children = old.m_Children;
			rt.m_LocalPosition = old.m_LocalPosition;
			rt.m_LocalRotation = old.m_LocalRotation;
			rt.m_LocalScale = old.m_LocalScale;
			foreach (Transform child in rt.m_Children)
			{
				child.m_Parent = rt;
			}
			if (null != (object)rt.m_Parent)
			{
				rt.m_Parent.m_Children[rt.m_Parent.m_Children.IndexOf(old)] = rt;
			}
			m_Components[0] = rt;
			m_Transform = rt;
			old.m_Destroyed = true;
		}
	}

	public class Component : Object
	{
		internal GameObject m_GameObject;

		public GameObject gameObject { get { return m_GameObject; } }

		public Transform transform { get { return m_GameObject.m_Transform; } }

		public override string name { get { return m_GameObject.m_Name; } set { m_GameObject.m_Name = value; } }

		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
		public void SendMessage(string methodName, SendMessageOptions options) { m_GameObject.SendMessage(methodName, options); }
	}

	public class Behaviour : Component
	{
		internal bool m_Enabled = true;

		// A disabled behaviour gets no Start, Update or LateUpdate.
		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled != value)
				{
					m_Enabled = value;
					EngineLoop.EnabledChanged(this);
				}
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_Awoken;
		internal bool m_Started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return EngineLoop.StartCoroutine(this, routine);
		}

		public void StopAllCoroutines()
		{
			EngineLoop.StopCoroutines(this);
		}
	}
}

// Stand-in for the Unity engine (UnityEngine): not Unity's code; written for this project so that the
// game's scripts build and run on plain .NET. Camera and screen, particles, animator, audio, logging,
// attributes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1,
	}

	public static class Screen
	{
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
	}

	// Orthographic only: orthographicSize world units from the screen's middle to its top edge.
	public sealed class Camera : Behaviour
	{
		internal static Camera s_Main;

		public bool orthographic { get; set; } = true;
		public float orthographicSize { get; set; } = 5f;

		// The first camera in the scene; made on first use when there is none.
		public static Camera main
		{
			get
			{
				if (null == s_Main)
				{
					s_Main = Object.FindObjectOfType<Camera>();
				}
				if (null == s_Main)
				{
					GameObject go = new GameObject("Main Camera");
					go.transform.position = new Vector3(0f, 0f, -10f);
					s_Main = go.AddComponent<Camera>();
				}
				return s_Main;
			}
		}

		float PixelsPerUnit
		{
			get { return Screen.height / (2f * orthographicSize); }
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 c = transform.position;
			float k = PixelsPerUnit;
			return new Vector3((position.x - c.x) * k + 0.5f * Screen.width, (position.y - c.y) * k + 0.5f * Screen.height, position.z - c.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector3 c = transform.position;
			float k = PixelsPerUnit;
			return new Vector3((position.x - 0.5f * Screen.width) / k + c.x, (position.y - 0.5f * Screen.height) / k + c.y, position.z + c.z);
		}
	}

	public sealed class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = true;
		}

		public void Stop()
		{
			isPlaying = false;
		}
	}

	// Stores parameters and the last state played; there are no animation graphs.
	public class Animator : Behaviour
	{
		readonly Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();
		readonly HashSet<string> m_Triggers = new HashSet<string>();

		// Host-side: the state name last given to Play.
		public string LastPlayedState { get; private set; }

		public void SetTrigger(string name)
		{
			m_Triggers.Add(name);
		}

		public void ResetTrigger(string name)
		{
			m_Triggers.Remove(name);
		}

		// Host-side: whether the trigger is set.
		public bool HasTrigger(string name)
		{
			return m_Triggers.Contains(name);
		}

		public void SetBool(string name, bool value)
		{
			m_Bools[name] = value;
		}

		public bool GetBool(string name)
		{
			return m_Bools.TryGetValue(name, out bool value) && value;
		}

		public void Play(string stateName)
		{
			LastPlayedState = stateName;
		}
	}

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }
		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = true;
		}

		public void Stop()
		{
			isPlaying = false;
		}

		public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
		{
		}
	}

	// Writes to the console; warnings and errors get a prefix. OnLog gets each line as written.
	public static class Debug
	{
		public static event Action<string> OnLog;

		public static void Log(object message) { Write("", message); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogError(object message) { Write("Error: ", message); }
		public static void LogException(Exception exception) { Write("Error: ", exception); }
		public static void LogFormat(string format, params object[] args) { Write("", string.Format(format, args)); }

		static void Write(string prefix, object message)
		{
			string line = prefix + (message ?? "Null");
			Console.Out.WriteLine(line);
			OnLog?.Invoke(line);
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public sealed class HideInInspector : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute
	{
		internal readonly Type[] m_Types;

		public RequireComponent(Type requiredComponent)
		{
			m_Types = new[] { requiredComponent };
		}

		public RequireComponent(Type requiredComponent, Type requiredComponent2)
		{
			m_Types = new[] { requiredComponent, requiredComponent2 };
		}
	}

	[AttributeUsage(AttributeTargets.Class, Inherited = false)]
	public sealed class DisallowMultipleComponent : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class HeaderAttribute : Attribute
	{
		public HeaderAttribute(string header)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class TooltipAttribute : Attribute
	{
		public TooltipAttribute(string tooltip)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RangeAttribute : Attribute
	{
		public RangeAttribute(float min, float max)
		{
		}
	}
}

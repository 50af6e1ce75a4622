// Stand-in for the Unity engine (UnityEngine): not Unity's code; written for this project so that the
// game's scripts build and run on plain .NET. Camera and screen, particles, animator, audio, logging,
// attributes.
using System;

namespace UnityEngine
{
	public enum SendMessageOptions
	{
		DontRequireReceiver = 1,
	}

	public static class Screen
	{
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
	}

	// Orthographic only: OrthographicSize world units from the screen's middle to its top edge.
	public sealed class Camera : Behaviour
	{
		const float OrthographicSize = 5f;
		internal static Camera s_Main;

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

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 c = transform.position;
			float k = Screen.height / (2f * OrthographicSize);
			return new Vector3((position.x - c.x) * k + 0.5f * Screen.width, (position.y - c.y) * k + 0.5f * Screen.height, position.z - c.z);
		}
	}

	// Particles are art: playing and stopping show nothing.
	public sealed class ParticleSystem : Component
	{
		public void Play()
		{
		}

		public void Stop()
		{
		}
	}

	// There are no animation graphs: the game only holds a reference to one.
	public class Animator : Behaviour
	{
	}

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }

		// Clips are placeholders: nothing is heard.
		public void Play()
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
		internal readonly Type m_Type;

		public RequireComponent(Type requiredComponent)
		{
			m_Type = requiredComponent;
		}
	}
}

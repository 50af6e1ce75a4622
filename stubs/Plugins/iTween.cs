// Stand-in for the iTween plug-in: not the vendor's code; one component per tween on its target,
// advanced by its Update each frame with linear easing, with the onstart/onupdate/oncomplete
// callbacks sent by name.
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class iTween : MonoBehaviour
{
	private enum Kind
	{
		Color,
		Rotate,
		Shake,
	}

	private Kind m_Kind;
	private Hashtable m_Args;
	private float m_Time;
	private float m_DelayLeft;
	private float m_Elapsed;
	private bool m_Started;
	private bool m_Stopped;

	// Colour: the target colour and which of r, g, b, a it sets.
	private Color m_ToColor;
	private bool[] m_Channels;
	private Graphic[] m_Graphics;
	private Color[] m_FromColors;

	// Rotation and shake.
	private Vector3 m_Amount;
	private Vector3 m_From;
	private bool m_IsLocal;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable(args.Length / 2);
		if (args.Length % 2 != 0)
		{
			Debug.LogError("iTween.Hash: the arguments must be key and value pairs.");
			return table;
		}

		for (int i = 0; i < args.Length; i += 2)
		{
			table[args[i]] = args[i + 1];
		}

		return table;
	}

	public static void ColorTo(GameObject target, Hashtable args)
	{
		args = Clean(args);
		Color to = Color.white;
		bool[] channels = new bool[4];
		object color = args["color"];
		if (color is Color32)
		{
			color = (Color)(Color32)color;
		}

		if (color is Color)
		{
			to = (Color)color;
			channels[0] = channels[1] = channels[2] = channels[3] = true;
		}

		string[] keys = { "r", "g", "b", "a" };
		for (int i = 0; i < 4; ++i)
		{
			if (args.ContainsKey(keys[i]))
			{
				to = SetChannel(to, i, GetFloat(args, keys[i], 0));
				channels[i] = true;
			}
		}

		iTween tween = Launch(target, Kind.Color, args);
		if (null != tween)
		{
			tween.m_ToColor = to;
			tween.m_Channels = channels;
		}
	}

	public static void FadeTo(GameObject target, float alpha, float time)
	{
		ColorTo(target, Hash("a", alpha, "time", time));
	}

	/// <summary>Adds amount Euler degrees to the local rotation over time.</summary>
	public static void RotateAdd(GameObject target, Vector3 amount, float time)
	{
		iTween tween = Launch(target, Kind.Rotate, Hash("time", time));
		if (null != tween)
		{
			tween.m_Amount = amount;
		}
	}

	public static void ShakePosition(GameObject target, Hashtable args)
	{
		args = Clean(args);
		iTween tween = Launch(target, Kind.Shake, args);
		if (null != tween)
		{
			tween.m_Amount = GetVector(args, "amount");
			tween.m_IsLocal = args["islocal"] is bool && (bool)args["islocal"];
		}
	}

	/// <summary>Removes every tween on the target without completing it.</summary>
	public static void Stop(GameObject target)
	{
		if (null == target)
		{
			return;
		}

		foreach (iTween tween in target.GetComponents<iTween>())
		{
			tween.Dispose();
		}
	}

	// A new tween replaces a running one of the same kind on the same target.
	private static iTween Launch(GameObject target, Kind kind, Hashtable args)
	{
		if (null == target)
		{
			Debug.LogError("iTween: the target is null.");
			return null;
		}

		foreach (iTween old in target.GetComponents<iTween>())
		{
			if (old.m_Kind == kind)
			{
				old.Dispose();
			}
		}

		iTween tween = target.AddComponent<iTween>();
		tween.m_Kind = kind;
		tween.m_Args = args;
		tween.m_Time = System.Math.Max(0, GetFloat(args, "time", 1));
		tween.m_DelayLeft = GetFloat(args, "delay", 0);
		return tween;
	}

	private static Hashtable Clean(Hashtable args)
	{
		Hashtable table = new Hashtable();
		if (null != args)
		{
			foreach (DictionaryEntry entry in args)
			{
				table[entry.Key is string ? ((string)entry.Key).ToLowerInvariant() : entry.Key] = entry.Value;
			}
		}

		return table;
	}

	private static float GetFloat(Hashtable args, string key, float fallback)
	{
		object value = args[key];
		return null == value ? fallback : System.Convert.ToSingle(value);
	}

	private static Vector3 GetVector(Hashtable args, string key)
	{
		object value = args[key];
		return value is Vector3 ? (Vector3)value : Vector3.zero;
	}

	private static float Channel(Color color, int index)
	{
		return 0 == index ? color.r : 1 == index ? color.g : 2 == index ? color.b : color.a;
	}

	private static Color SetChannel(Color color, int index, float value)
	{
		switch (index)
		{
			case 0: color.r = value; break;
			case 1: color.g = value; break;
			case 2: color.b = value; break;
			default: color.a = value; break;
		}

		return color;
	}

	private void Dispose()
	{
		m_Stopped = true;
		Destroy(this);
	}

	private void Update()
	{
		if (m_Stopped)
		{
			return;
		}

		float delta = Time.deltaTime;
		if (m_DelayLeft > 0)
		{
			m_DelayLeft -= delta;
			if (m_DelayLeft > 0)
			{
				return;
			}

			delta = -m_DelayLeft;
		}

		if (!m_Started)
		{
			m_Started = true;
			Begin();
			Callback("onstart");
			if (m_Stopped)
			{
				return;
			}
		}

		m_Elapsed += delta;
		// Progress is linear and any easetype argument is ignored, unlike iTween, whose default
		// easing is easeOutExpo.
		float t = m_Time > 0 ? System.Math.Min(1, m_Elapsed / m_Time) : 1;
		Apply(t);
		Callback("onupdate");
		if (t >= 1 && !m_Stopped)
		{
			m_Stopped = true;
			Callback("oncomplete");
			Destroy(this);
		}
	}

	private void Begin()
	{
		Transform target = transform;
		if (Kind.Color == m_Kind)
		{
			bool includeChildren = !(m_Args["includechildren"] is bool) || (bool)m_Args["includechildren"];
			// Only UnityEngine.UI Graphic components are coloured here, unlike iTween's ColorTo,
			// which colours renderer materials, lights and GUI text and textures.
			m_Graphics = includeChildren ? GetComponentsInChildren<Graphic>(true) : GetComponents<Graphic>();
			m_FromColors = new Color[m_Graphics.Length];
			for (int i = 0; i < m_Graphics.Length; ++i)
			{
				m_FromColors[i] = m_Graphics[i].color;
			}
		}
		else if (Kind.Rotate == m_Kind)
		{
			m_From = target.localEulerAngles;
		}
		else
		{
			m_From = m_IsLocal ? target.localPosition : target.position;
		}
	}

	private void Apply(float t)
	{
		Transform target = transform;
		if (Kind.Color == m_Kind)
		{
			for (int i = 0; i < m_Graphics.Length; ++i)
			{
				if (null == m_Graphics[i])
				{
					continue;
				}

				Color color = m_Graphics[i].color;
				for (int c = 0; c < 4; ++c)
				{
					if (m_Channels[c])
					{
						color = SetChannel(color, c, Channel(m_FromColors[i], c) + (Channel(m_ToColor, c) - Channel(m_FromColors[i], c)) * t);
					}
				}

				m_Graphics[i].color = color;
			}
		}
		else if (Kind.Rotate == m_Kind)
		{
			target.localEulerAngles = m_From + m_Amount * t;
		}
		else
		{
			Vector3 position = m_From;
			if (t < 1)
			{
				// The random offset keeps the full amount for the whole tween, unlike iTween,
				// whose shake shrinks as time passes.
				position += new Vector3(Random.Range(-m_Amount.x, m_Amount.x), Random.Range(-m_Amount.y, m_Amount.y), Random.Range(-m_Amount.z, m_Amount.z));
			}

			if (m_IsLocal)
			{
				target.localPosition = position;
			}
			else
			{
				target.position = position;
			}
		}
	}

	// Sends args[name] (a method name) to args[name + "target"] (default: this object) with args[name + "params"].
	private void Callback(string name)
	{
		string method = m_Args[name] as string;
		if (string.IsNullOrEmpty(method))
		{
			return;
		}

		object target = m_Args[name + "target"];
		GameObject receiver = null == target ? gameObject : target as GameObject;
		if (null == receiver)
		{
			return;
		}

		receiver.SendMessage(method, m_Args[name + "params"], SendMessageOptions.DontRequireReceiver);
	}
}

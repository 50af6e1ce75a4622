// Stand-in for PlayMaker (PlayMakerFSM, HutongGames.PlayMaker): not the vendor's code; a state
// machine with a name, declared bool variables and a record of the events sent to it. The graphs
// themselves are engine assets and are not written.
using System.Collections.Generic;
using HutongGames.PlayMaker;
using UnityEngine;

public class PlayMakerFSM : MonoBehaviour
{
	[SerializeField]
	private string m_FsmName = "FSM";
	private readonly FsmVariables m_FsmVariables = new FsmVariables();

	/// <summary>The events this state machine received, oldest first.</summary>
	public List<string> ReceivedEvents = new List<string>();

	public string FsmName
	{
		get { return m_FsmName; }
	}

	public FsmVariables FsmVariables
	{
		get { return m_FsmVariables; }
	}

	public void SendEvent(string eventName)
	{
		ReceivedEvents.Add(eventName);
	}
}

namespace HutongGames.PlayMaker
{
	public class FsmBool
	{
		public FsmBool(string name)
		{
			Name = name;
		}

		public string Name { get; private set; }
		public bool Value { get; set; }
	}

	public class FsmVariables
	{
		private readonly List<FsmBool> m_BoolVariables = new List<FsmBool>();

		/// <summary>Declares a bool variable, or returns the one already declared under that name.</summary>
		public FsmBool DeclareBool(string name, bool value = false)
		{
			FsmBool variable = GetFsmBool(name);
			if (null == variable)
			{
				variable = new FsmBool(name);
				variable.Value = value;
				m_BoolVariables.Add(variable);
			}

			return variable;
		}

		/// <summary>Null for a name that was not declared.</summary>
		public FsmBool GetFsmBool(string name)
		{
			return m_BoolVariables.Find(v => v.Name == name);
		}
	}
}

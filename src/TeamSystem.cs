using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace GalriVo.Inverse
{
	/// <summary>
	/// The player's teams, starting from Content/Team.json.
	/// </summary>
	public class TeamSystem
	{
		private static TeamSystem m_Instance;
		public static TeamSystem Instance
		{
			get
			{
				if (null == m_Instance)
				{
					m_Instance = ContentManager.LoadContent<TeamSystem>("Team");
				}
				return m_Instance;
			}
		}

		static TeamSystem()
		{
			EngineLoop.OnReset += delegate { m_Instance = null; };
		}

		[JsonProperty("ActiveTeamIndex")]
		private int m_ActiveTeamIndex = 0;

		public List<TeamInfo> TeamList { get; set; }

		/// <summary>
		/// Null when the active index is outside the list.
		/// </summary>
		public TeamInfo GetActiveTeam()
		{
			return (m_ActiveTeamIndex >= 0 && m_ActiveTeamIndex < TeamList.Count) ? TeamList[m_ActiveTeamIndex] : null;
		}
	}
}

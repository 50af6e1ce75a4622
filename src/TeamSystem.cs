using System;
using System.Collections.Generic;

namespace GalriVo.Inverse
{
	public class TeamSystem
	{
		public static TeamSystem Instance { get; set; }
		public List<TeamInfo> TeamList { get; set; }
		public TeamInfo GetActiveTeam()
		{
			throw new NotImplementedException();
		}
	}
}

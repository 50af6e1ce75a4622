
namespace GalriVo.Inverse
{
	public class PlayerSystem
	{
		public static PlayerSystem Instance { get; set; }
		public PlayerInfo PlayerInfo { get; set; }
		public bool IsShowHeroIndicator { get; set; }
		public int MaxStamina { get; set; }
	}
}

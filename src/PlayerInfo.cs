
namespace GalriVo.Inverse
{
	public class PlayerInfo
	{
		public ulong PlayerID { get; set; }
		public string PrivateID { get; set; }
		public string SessionID { get; set; }
	}
}

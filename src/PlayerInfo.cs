
namespace GalriVo.Inverse
{
	/// <summary>
	/// The identity the server gave this session.
	/// </summary>
	public class PlayerInfo
	{
		public PlayerInfo(ReplyLoginSchema login)
		{
			PlayerID = login.PlayerID;
			PrivateID = login.PrivateID;
			SessionID = login.SessionID;
		}

		public ulong PlayerID { get; private set; }
		public string PrivateID { get; private set; }
		public string SessionID { get; private set; }
	}
}

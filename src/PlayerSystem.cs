using UnityEngine;

namespace GalriVo.Inverse
{
	/// <summary>
	/// The player of this session: LoginPacket gives the identity that every request carries (and
	/// may move the game to another server), NotifyStaminaUpdatePacket the stamina cap.
	/// </summary>
	public class PlayerSystem : IPacketProcessable
	{
		private static readonly string SHOW_HERO_INDICATOR_KEY = "ShowHeroIndicator";

		private static PlayerSystem m_Instance;
		public static PlayerSystem Instance
		{
			get
			{
				if (null == m_Instance)
				{
					m_Instance = new PlayerSystem();
					PacketActionManager.Instance.Register(m_Instance);
				}
				return m_Instance;
			}
		}

		static PlayerSystem()
		{
			EngineLoop.OnReset += () =>
			{
				PacketActionManager.Instance.Unregister(m_Instance);
				m_Instance = null;
			};
		}

		public PlayerInfo PlayerInfo { get; private set; }

		/// <summary>
		/// The player's setting, kept in PlayerPrefs; on until the player turns it off.
		/// </summary>
		public bool IsShowHeroIndicator
		{
			get { return PlayerPrefs.GetInt(SHOW_HERO_INDICATOR_KEY, 1) != 0; }
			set { PlayerPrefs.SetInt(SHOW_HERO_INDICATOR_KEY, value ? 1 : 0); }
		}

		public int MaxStamina { get; private set; }

		public int Priority
		{
			get { return PacketActionManager.Process_Priority_HIGH; }
		}

		public void Process(ServerRepliedPacketGroup packetGroup)
		{
			LoginPacket login = packetGroup.ReplyPacket<LoginPacket>();
			if (null != login)
			{
				PlayerInfo = new PlayerInfo(login.Data);
				login.RedirectServerIP();
			}
			NotifyStaminaUpdatePacket stamina = packetGroup.ReplyPacket<NotifyStaminaUpdatePacket>();
			if (null != stamina)
			{
				MaxStamina = stamina.Data.MaxStamina;
			}
		}
	}
}

/*
 * Builds outgoing requests on top of ClientRequester. RequestPacket wraps every request in a
 * RequestSchema envelope that carries the player's ids, the packet id, the current request code
 * and the payload bytes. Subclasses only supply GetPacketID and GetPacketData, usually by
 * serializing a schema filled in their constructors. RequestPacketIgnorePatchVersion changes how
 * two content-version errors in a reply are reported, and RequestRetryLevel inherits that
 * behavior. RequestSyncTime sets the request code to zero before the envelope is built.
 */
using System;
using GalriVo;
using GalriVo.Utility;

namespace GalriVo.Inverse
{
	/// <summary>
	/// 需要依赖Player而产生的ClientRequest
	/// </summary>
	public class RequestPacket : ClientRequester
	{
		public RequestPacket() : base()
		{
		}
		
		/// <summary>
		/// Gets the packet data.
		/// </summary>
		/// <returns>The packet data.</returns>
		protected virtual byte[] GetPacketData()
		{
			// The default payload is null, and it goes into the envelope unchanged;
			// RequestSyncTime relies on this.
			return null;
		}
		
		/// <summary>
		/// Gets the packet ID.
		/// </summary>
		/// <returns>The packet ID.</returns>
		protected virtual uint GetPacketID()
		{
			// Any subclass that does not override GetPacketID sends id 0.
			return 0;
		}
		
		private PlayerInfo m_PlayerInfo;
		public PlayerInfo PlayerInfo
		{
			get
			{
				// An assigned PlayerInfo takes precedence. Otherwise the current PlayerSystem
				// player is read on each access, so the value is taken when GetRequestData runs,
				// not when the request is constructed.
				if(m_PlayerInfo == null)
					return PlayerSystem.Instance.PlayerInfo;
				else
					return m_PlayerInfo;
			}
			set
			{
				m_PlayerInfo = value;
			}
		}
		
		/// <summary>
		/// Each request object has one envelope, overwritten field by field on every GetRequestData
		/// call, so a resend carries the current player ids and request code.
		/// </summary>
		private RequestSchema m_Data = new RequestSchema();
		protected override byte[] GetRequestData()
		{
			// Without a player the envelope is skipped, and ClientRequester's own request data is
			// returned instead.
			if(PlayerInfo != null && m_Data!=null)
			{
				m_Data.PlayerID = PlayerInfo.PlayerID;
				m_Data.PrivateID = PlayerInfo.PrivateID;
				m_Data.SessionID = PlayerInfo.SessionID;
				
				m_Data.PacketID = GetPacketID();
				// Read from ClientRequester when the envelope is built; RequestSyncTime sets it to
				// 0 just before calling this method.
				m_Data.RequestCode = m_CurrentRequestCode;
				m_Data.PacketData = GetPacketData();
				
				return Serializer.Serialize<RequestSchema>(m_Data);
			}
			return base.GetRequestData();
		}
		
		/// <summary>
		/// Every RequestPacket subclass reports the key "Request" unless it overrides this method.
		/// </summary>
		protected override string GetRequestKey()
		{
			return "Request";
		}
	}
	
	/// <summary>
	/// Request packet that handles an outdated content version reply
	/// by optionally sending the player back to the entry scene.
	/// </summary>
	public class RequestPacketIgnorePatchVersion : RequestPacket
	{
		static UIPopUpPageTask m_Task; 
		/// <summary>
		/// Subclasses can clear this to suppress the popup while the two version errors are still
		/// reported as no error.
		/// </summary>
		protected bool m_ShouldShowPopupMessageBox = true;
		/// <summary>
		/// Returns true only for errors other than ERR_CONTENT_VERSION_OLD and
		/// ERR_CONTENT_WAIT_SWAP. Those two return false, so the caller is told there is no error,
		/// and when m_ShouldShowPopupMessageBox is set a popup task is queued instead.
		/// </summary>
		protected override bool ContainsError (ReplyPacketSchema packetSchema, out ErrorReturn errorRet)
		{
			if (base.ContainsError (packetSchema, out errorRet)) {
				if (errorRet.ErrorID == GalriVo.Inverse.ServerConnection.ERR_CONTENT_VERSION_OLD ||
				    errorRet.ErrorID == GalriVo.Inverse.ServerConnection.ERR_CONTENT_WAIT_SWAP) {
					//just simply show this page instead of other cover pages.
					if (m_ShouldShowPopupMessageBox) {
						UIPopUpPageTask.AddTask (new UIPopUpPageTask ("OKPage", "OKPage", UIPageManager.Instance.GetPageSystem ("Cover"), 50, true, task => {
							// Confirming the OK page loads EntryScene, replacing the current
							// scene.
							UIUtility.ShowOKPage ("id_error", "id_server_error_code_6", () => {
								UnityEngine.SceneManagement.SceneManager.LoadScene ("EntryScene");
							}, MessageBoxComponent.MessageAlertType.MESSAGE_BOX_ALERT_GENERAL, "id_ok");
						}));
					}
					return false;
				} else {
					return true;
				}
			}
			return false;
		}
	}

	/// <summary>
	/// Request store buy item.
	/// </summary>
	public class RequestStoreBuyItem : RequestPacket
	{
		RequestStoreBuySchema m_Data = new RequestStoreBuySchema ();
		public RequestStoreBuyItem(int storeItemID)
		{
			m_Data.ItemID = storeItemID;
		}
		
		protected override byte[] GetPacketData ()
		{
			return Serializer.Serialize <RequestStoreBuySchema> (m_Data);
		}
		
		protected override uint GetPacketID ()
		{
			return 2050;
		}
	}
	
	/// <summary>
	/// Request player collection reward.
	/// </summary>
	public class RequestPlayerCollectionReward : RequestPacket
	{
		RequestPlayerCollectionRewardSchema m_Data = new RequestPlayerCollectionRewardSchema ();
		public RequestPlayerCollectionReward(int groupID)
		{
			m_Data.ID = groupID;
		}
		
		protected override byte[] GetPacketData ()
		{
			return Serializer.Serialize <RequestPlayerCollectionRewardSchema> (m_Data);
		}
		
		protected override uint GetPacketID ()
		{
			return 12288;
		}
	}
	
	/// <summary>
	/// Request sell items.
	/// </summary>
	public class RequestSellItems : RequestPacket
	{
		RequestSellItemSchema m_Data = new RequestSellItemSchema ();
		/// <summary>
		/// GUIDs must not be null. The ids are copied in order, duplicates included.
		/// </summary>
		public RequestSellItems(System.Collections.Generic.List<UInt64> GUIDs)
		{
			foreach(var each in GUIDs)
			{
				m_Data.ItemList.Add (each);
			}
		}
		
		protected override byte[] GetPacketData ()
		{
			return Serializer.Serialize <RequestSellItemSchema> (m_Data);
		}
		
		protected override uint GetPacketID ()
		{
			return 1025;
		}
	}
	
	/// <summary>
	/// Request stamina recover.
	/// </summary>
	public class RequestStaminaRecover : RequestPacket
	{
		RequestStaminaRecoverSchema m_Data = new RequestStaminaRecoverSchema ();
		public RequestStaminaRecover(int quantity)
		{
			m_Data.Qty = quantity;
		}
		
		protected override byte[] GetPacketData ()
		{
			return Serializer.Serialize <RequestStaminaRecoverSchema> (m_Data);
		}
		
		protected override uint GetPacketID ()
		{
			return 259;
		}
	}
	
	/// <summary>
	/// Request receipt verify.
	/// </summary>
	public class RequestReceiptVerify : RequestPacket
	{
		/// <summary>
		/// The schema is built fresh in GetPacketData from the two stored properties rather than
		/// kept as a field.
		/// </summary>
		public RequestReceiptVerify(int platform, string base64StringReceipt)
		{
			PlatFromID = platform;
			Base64StringReceipt = base64StringReceipt;
		}
		
		public int PlatFromID {get;private set;}
		public string Base64StringReceipt {get;private set;}
		
		protected override byte[] GetPacketData ()
		{
			RequestReceiptVerifySchema data = new RequestReceiptVerifySchema();
			data.Platform = PlatFromID;
			data.ReceiptData = Base64StringReceipt;
			return Serializer.Serialize <RequestReceiptVerifySchema> (data);
		}
		
		protected override uint GetPacketID ()
		{
			return 2304;
		}
	}
	
	/// <summary>
	/// Request use stamina package.
	/// </summary>
	public class RequestUseStaminaPackage : RequestPacket
	{
		RequestUseStaminaPackageSchema m_Data = new RequestUseStaminaPackageSchema ();
		public RequestUseStaminaPackage(System.Collections.Generic.List<ConsumptiveItemSchema> itemList)
		{
			// AddRange copies the elements here, so later changes to itemList are not sent.
			// itemList must not be null.
			m_Data.ItemList.AddRange (itemList);
		}
		
		protected override byte[] GetPacketData ()
		{
			return Serializer.Serialize <RequestUseStaminaPackageSchema> (m_Data);
		}
		
		protected override uint GetPacketID ()
		{
			return 4096;
		}
	}
	
	/// <summary>
	/// Request use experience package.
	/// </summary>
	public class RequestUseExperiencePackage : RequestPacket
	{
		RequestUseExpPackageSchema m_Data = new RequestUseExpPackageSchema ();
		public RequestUseExperiencePackage(int heroID, System.Collections.Generic.List<ConsumptiveItemSchema> itemList)
		{
			m_Data.HeroItemID = heroID;
			m_Data.ItemList.AddRange (itemList);
		}
		
		protected override byte[] GetPacketData ()
		{
			return Serializer.Serialize <RequestUseExpPackageSchema> (m_Data);
		}
		
		protected override uint GetPacketID ()
		{
			return 4097;
		}
	}
	
	/// <summary>
	/// Request sync team.
	/// </summary>
	public class RequestSyncTeam : RequestPacket
	{
		RequestTeamCollectionSchema m_Data = new RequestTeamCollectionSchema ();
		public RequestSyncTeam(int teamIndex)
		{
			// teamIndex must be a valid index into TeamSystem.Instance.TeamList. The schema is
			// composed now, so edits to the team made after construction are not sent.
			TeamInfo team = TeamSystem.Instance.TeamList[teamIndex];
			TeamListSchema schema = new TeamListSchema ();
			team.ComposeTeamListSchema (ref schema, true);
			m_Data.ModifiedIndexList.Add (teamIndex);
			m_Data.TeamList.Add (schema);
		}
		public RequestSyncTeam()
		{
			// Sends every team. With three teams, ModifiedIndexList becomes [0, 1, 2] and TeamList
			// holds their schemas in the same order, so index i matches schema i.
			for(int i = 0; i < TeamSystem.Instance.TeamList.Count; ++i)
			{
				TeamInfo team = TeamSystem.Instance.TeamList[i];
				
				TeamListSchema schema = new TeamListSchema ();
				team.ComposeTeamListSchema (ref schema, true);
				m_Data.ModifiedIndexList.Add (i);
				m_Data.TeamList.Add (schema);
            }
		}
		
		protected override byte[] GetPacketData ()
		{
			return Serializer.Serialize <RequestTeamCollectionSchema> (m_Data);
		}
		
		protected override uint GetPacketID ()
		{
			return 1280;
		}
	}
	
	//team hero have upgraded, then request the server to update his team member data.
	public class RequestTeamHeroState : RequestPacket
	{
		RequestTeamHeroStateSchema m_Data = new RequestTeamHeroStateSchema ();
		public RequestTeamHeroState(int teamID, TeamInfo.MemberInfo teamMemeber)
		{
			// With a null member nothing is set, and m_Data keeps its default values.
			if(teamMemeber!=null)
			{
				m_Data.TeamID = teamID;
				m_Data.ClassItemID = teamMemeber.CurrentClassInfo.ItemID;
				m_Data.HeroItemID = teamMemeber.Info.ItemID;
			}
		}
		//team hero can change his equipment, then request the server to update the team member data.
		public RequestTeamHeroState(int teamID, TeamInfo.MemberInfo teamMemeber, System.Collections.Generic.List<UInt64> eqGUIDList)
		{
			if(teamMemeber!=null)
			{
				m_Data.TeamID = teamID;
				m_Data.ClassItemID = teamMemeber.CurrentClassInfo.ItemID;
				m_Data.HeroItemID = teamMemeber.Info.ItemID;
				// eqGUIDList is read only when teamMemeber is non-null, and in that case it must
				// be non-null too.
				for(int i = 0; i < eqGUIDList.Count; ++i)
					m_Data.EquipmentGUIDList.Add (eqGUIDList[i]);
			}
		}
		
		protected override byte[] GetPacketData ()
		{
			return Serializer.Serialize <RequestTeamHeroStateSchema> (m_Data);
		}
		
		protected override uint GetPacketID ()
		{
			return 1281;
		}
	}
	
	//hero upgrade packet.
    public class RequestTeamHeroUpgrade : RequestPacket
    {
		RequestTeamHeroUpgradeSchema m_Data;
		public RequestTeamHeroUpgrade(int heroID)
        {
			m_Data = new RequestTeamHeroUpgradeSchema();
			m_Data.HeroItemID = heroID;
        }

        protected override byte[] GetPacketData()
        {
			return Serializer.Serialize<RequestTeamHeroUpgradeSchema>(m_Data);
        }
        protected override uint GetPacketID()
        {
			return 1283;
        }
    }

	public class RequestTeamSellExtraHero : RequestPacket
	{
		RequestTeamSellExtraHeroSchema m_Data;
		public RequestTeamSellExtraHero(int heroID)
		{
			m_Data = new RequestTeamSellExtraHeroSchema();
			m_Data.HeroItemID = heroID;
		}
		protected override byte[] GetPacketData ()
		{
			return Serializer.Serialize<RequestTeamSellExtraHeroSchema>(m_Data);
		}
		protected override uint GetPacketID ()
		{
			return 1284;
		}
	}
	
	//request unequip
	public class RequestUnequipment : RequestPacket
	{
		RequestUnequipSchema m_Data = new RequestUnequipSchema ();
		public RequestUnequipment(UInt64 EquipmentGUID)
		{
			// This overload uses the fixed TeamID 99 and leaves HeroItemID at its default. The
			// other overload sets all three fields.
			m_Data.TeamID = 99;
			m_Data.EquipmentGUID = EquipmentGUID;
		}
		
		public RequestUnequipment(int TeamId, UInt64 EquipmentGUID, int HeroID)
		{
			m_Data.TeamID = TeamId;
			m_Data.EquipmentGUID = EquipmentGUID;
			m_Data.HeroItemID = HeroID;
		}
		
		protected override byte[] GetPacketData ()
		{
			return Serializer.Serialize <RequestUnequipSchema> (m_Data);
		}
		
		protected override uint GetPacketID ()
		{
			return 1282;
		}
	}
	
	public class RequestUpgradeEquipment : RequestPacket
	{
		RequestUpgradeEquipmentSchema m_Data = new RequestUpgradeEquipmentSchema ();
		public RequestUpgradeEquipment (UInt64 equipmentGUID, System.Collections.Generic.List<UInt64> upgradeMaterialGUIDs)
		{
			m_Data.BaseEquipmentGUID = equipmentGUID;
			// Materials are copied in order. An empty list sends the base equipment with no
			// materials.
			for (int i = 0; i < upgradeMaterialGUIDs.Count; ++i) {
				m_Data.UpgradeMaterialList.Add (upgradeMaterialGUIDs[i]);
			}
		}
		
		protected override byte[] GetPacketData ()
		{
			return Serializer.Serialize <RequestUpgradeEquipmentSchema> (m_Data);
		}
		
		protected override uint GetPacketID ()
		{
			return 8192;
		}
	}
	
	//RequestRetryLevel
	public class RequestRetryLevel : RequestPacketIgnorePatchVersion
	{
		/// <summary>
		/// Because this class inherits RequestPacketIgnorePatchVersion, the two content-version
		/// errors on this request are handled through the popup path.
		/// </summary>
		RequestRetryLevelSchema m_Data = new RequestRetryLevelSchema ();
		public RequestRetryLevel(string levelID)
		{
			m_Data.ID = levelID;
		}
		
		protected override byte[] GetPacketData ()
		{
			return Serializer.Serialize <RequestRetryLevelSchema> (m_Data);
		}
		
		protected override uint GetPacketID ()
		{
			return 514;
		}
	}
	
	public class RequestSyncTime : RequestPacket
	{
		public RequestSyncTime()
		{
		}
		
		protected override byte[] GetPacketData ()
		{
			// Sends no payload, because the base default returns null.
			return base.GetPacketData ();
		}
		
		protected override uint GetPacketID ()
		{
			return 263;
		}
		
		protected override byte[] GetRequestData ()
		{
			// Runs before base.GetRequestData, so the envelope's RequestCode is always 0 for this
			// request. Setting the code after that call would not reach the serialized bytes.
			this.m_CurrentRequestCode = 0;
			return base.GetRequestData ();
		}
	}
}

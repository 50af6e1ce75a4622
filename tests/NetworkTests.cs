/*
 * Integration tests drive the client's networking and popup UI against an in-process GameServer
 * that records each decoded request in Received and can delay, redirect or refuse replies. Each
 * test starts with a server from NetworkScene.StartGame and disposes it afterwards. Most tests
 * send one request first to open a session. Then they either send synchronously through
 * NetworkScene.Send or build a ServerConnection and pump frames with EngineLoop.RunUntil. Message
 * boxes are read back from the popup page system and dismissed by calling their button methods
 * directly.
 */
using System.Collections.Generic;
using GalriVo.Inverse.Example;
using GalriVo.Inverse.Server;
using GalriVo.Utility;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Alert = GalriVo.Inverse.MessageBoxComponent.MessageAlertType;

namespace GalriVo.Inverse.Tests
{
	public class NetworkTests : EngineTest
	{
		/// <summary>
		/// Made fresh for every test by the constructor and disposed in Dispose, so recorded
		/// requests never carry over between tests.
		/// </summary>
		private readonly GameServer m_Server;

		public NetworkTests()
		{
			m_Server = NetworkScene.StartGame();
		}

		public override void Dispose()
		{
			// The server goes before the base teardown, while the engine state it was started
			// against is still there.
			m_Server.Dispose();
			base.Dispose();
		}

		private static List<MessageBoxComponent> Popups
		{
			// Lists the popup page system's pages, with the oldest first, as indexes 0, 1 and 2
			// are used below.
			get { return UIPageManager.Instance.GetPageSystem(UIUtility.POPUP_PAGE_SYSTEM).Pages; }
		}

		[Fact]
		public void EveryRequestReachesTheServerWithTheIdentityItsPacketIDCodeAndBody()
		{
			// Opens the session first, so the player and team data read on the next two lines
			// exist before any request is built from them.
			NetworkScene.Send(new RequestSyncTime());
			PlayerInfo player = PlayerSystem.Instance.PlayerInfo;
			TeamInfo.MemberInfo member = TeamSystem.Instance.TeamList[0].TeamMemberArray[1];
			List<ConsumptiveItemSchema> items = new List<ConsumptiveItemSchema> { new ConsumptiveItemSchema { Type = 1, ID = 2, Qty = 3 } };
			TeamListSchema team = new TeamListSchema { HeroItemIDList = { 1, 2, 3, 4 }, ClassItemIDList = { 101, 102, 103, 104 } };
			// Read in threes: the request to send, the packet ID the server must see, and the
			// schema whose serialized bytes must match the body, where null means the body is
			// expected to be null.
			object[] sent =
			{
				new RequestStoreBuyItem(302), 2050u, new RequestStoreBuySchema { ItemID = 302 },
				new RequestPlayerCollectionReward(4), 12288u, new RequestPlayerCollectionRewardSchema { ID = 4 },
				new RequestSellItems(new List<ulong> { 7, 8 }), 1025u, new RequestSellItemSchema { ItemList = { 7, 8 } },
				new RequestStaminaRecover(2), 259u, new RequestStaminaRecoverSchema { Qty = 2 },
				new RequestReceiptVerify(0, "cmVjZWlwdA=="), 2304u, new RequestReceiptVerifySchema { Platform = 0, ReceiptData = "cmVjZWlwdA==" },
				new RequestUseStaminaPackage(items), 4096u, new RequestUseStaminaPackageSchema { ItemList = { items[0] } },
				new RequestUseExperiencePackage(3, items), 4097u, new RequestUseExpPackageSchema { HeroItemID = 3, ItemList = { items[0] } },
				new RequestSyncTeam(), 1280u, new RequestTeamCollectionSchema { ModifiedIndexList = { 0 }, TeamList = { team } },
				new RequestSyncTeam(0), 1280u, new RequestTeamCollectionSchema { ModifiedIndexList = { 0 }, TeamList = { team } },
				new RequestTeamHeroState(2, member), 1281u, new RequestTeamHeroStateSchema { TeamID = 2, ClassItemID = 102, HeroItemID = 2 },
				new RequestTeamHeroState(2, member, new List<ulong> { 9 }), 1281u, new RequestTeamHeroStateSchema { TeamID = 2, ClassItemID = 102, HeroItemID = 2, EquipmentGUIDList = { 9 } },
				new RequestTeamHeroUpgrade(3), 1283u, new RequestTeamHeroUpgradeSchema { HeroItemID = 3 },
				new RequestTeamSellExtraHero(3), 1284u, new RequestTeamSellExtraHeroSchema { HeroItemID = 3 },
				new RequestUnequipment(9UL), 1282u, new RequestUnequipSchema { TeamID = 99, EquipmentGUID = 9 },
				new RequestUnequipment(1, 9UL, 3), 1282u, new RequestUnequipSchema { TeamID = 1, EquipmentGUID = 9, HeroItemID = 3 },
				new RequestUpgradeEquipment(9, new List<ulong> { 10 }), 8192u, new RequestUpgradeEquipmentSchema { BaseEquipmentGUID = 9, UpgradeMaterialList = { 10 } },
				new RequestRetryLevel("1"), 514u, new RequestRetryLevelSchema { ID = "1" },
				new RequestBagExpand(), 1032u, null,
				new RequestSyncTime(), 263u, null,
			};
			// Because of the pre-increment, the first non-sync request in the loop must carry code
			// 2, the next 3, and so on.
			int lastCode = 1;
			for (int i = 0; i < sent.Length; i += 3)
			{
				NetworkScene.Send((ClientRequester) sent[i]);
				// The newest entry in Received is the schema of the request just sent.
				RequestSchema got = m_Server.Received[m_Server.Received.Count - 1];
				// Identity comes from the PlayerInfo captured after the session opened, so every
				// request must reuse that player, private and session ID.
				Assert.Equal(new object[] { player.PlayerID, player.PrivateID, player.SessionID, sent[i + 1] }, new object[] { got.PlayerID, got.PrivateID, got.SessionID, got.PacketID });
				Assert.Equal(null == sent[i + 2] ? null : Serializer.Serialize(sent[i + 2]), got.PacketData);
				// Codes count the requests; time syncs send 0.
				Assert.Equal(sent[i] is RequestSyncTime ? 0 : ++lastCode, got.RequestCode);
			}
			// With 19 triples this is 57 / 3 + 1 = 20: one per triple plus the opening time sync.
			Assert.Equal(sent.Length / 3 + 1, m_Server.Received.Count);
		}

		[Fact]
		public void TheFirstRequestOpensASessionThatThePlayerAndBagSystemsTakeIn()
		{
			ServerRepliedPacketGroup session = NetworkScene.Send(new RequestStaminaRecover(2));
			// The session-opening request is recorded as null rather than as a decoded schema.
			Assert.Null(m_Server.Received[0]);
			Assert.Equal(new[] { typeof(LoginPacket), typeof(BagInfoPacket), typeof(NotifyStaminaUpdatePacket), typeof(ReplyStoreList) }, session.Packets.ConvertAll(each => each.GetType()));
			Assert.Equal(5, session.ReplyPacket<ReplyStoreList>().Data.StoreItemList.Count);
			PlayerInfo player = PlayerSystem.Instance.PlayerInfo;
			Assert.Equal(session.ReplyPacket<LoginPacket>().Data.SessionID, player.SessionID);
			// The starting balances arrive with the session: 100 crystal, 1000 gold, capacity 50
			// and a slot size of 10.
			Assert.Equal(new long[] { 100, 1000, 50, 10 }, new long[] { BagSystem.Instance.Crystal, BagSystem.Instance.Gold, BagSystem.Instance.CurrentBagCapacity, BagSystem.Instance.BagInfoObject.BagSlotSize });

			NetworkScene.Send(new RequestStaminaRecover(2));
			NetworkScene.Send(new RequestBagExpand());
			// Later requests carry the session ID that the login reply gave to the player.
			Assert.Equal(player.SessionID, m_Server.Received[1].SessionID);
			Assert.Equal(player.PlayerID, m_Server.Received[2].PlayerID);
			StoreContent store = ContentManager.Instance.GetStoreContent();
			// Crystal starts at 100 and loses two stamina recoveries and one bag expansion priced
			// from the store content; capacity grows from 50 to 60.
			Assert.Equal(new long[] { 100 - 2 * store.recoverStaminaCost - store.extendBoxCost, 60, 60 }, new long[] { BagSystem.Instance.Crystal, BagSystem.Instance.CurrentBagCapacity, PlayerSystem.Instance.MaxStamina });
		}

		[Fact]
		public void AConnectionSendsOnALaterFrameAndHandsTheReplyToItsHandler()
		{
			ServerConnection connection = ServerConnection.CreateServerConnectionUI(new RequestSyncTime(), null);
			// Even after 50 ms nothing has reached the server, so creating a connection does not
			// send at once.
			System.Threading.Thread.Sleep(50);
			Assert.Empty(m_Server.Received);
			ServerRepliedPacketGroup reply = null;
			// The handler is attached after creation and still gets the reply, since sending waits
			// for a later frame.
			connection.ConnectionSucceededHandler = group => reply = group;
			Assert.True(EngineLoop.RunUntil(() => null != reply));
			Assert.True(reply.Contains<LoginPacket>());
			Assert.True(null == connection);
		}

		[Fact]
		public void AFailedRequestRetriesThroughItsPageThenFailsWithAnErrorPageUnlessHidden()
		{
			// Opens the session so that only the receipt requests below can fail.
			NetworkScene.Send(new RequestSyncTime());
			ServerConnection connection = ServerConnection.CreateServerConnectionUI(new RequestReceiptVerify(0, "x"), null);
			List<int> asked = new List<int>();
			string failed = null;
			// The first call sees a count of 1 and allows a retry; the second sees 2 and refuses,
			// so exactly one retry page appears before failure.
			connection.CanConnectionFailedRetryHandler = errorID => { asked.Add(errorID); return asked.Count < 2; };
			// The heading set here becomes the retry page's title, while the server's message
			// stays as the body.
			connection.UpdateRetryConnectionMessageHandler = (int errorID, string errorMessage, ref ServerConnection.MessageBoxOption option) => option.heading = "retry " + errorID;
			connection.ConnectionFailedHandler = (errorID, errorMessage) => failed = errorID + " " + errorMessage;
			MessageBoxComponent retry = NetworkScene.WaitForPage(UIUtility.POPUP_PAGE_SYSTEM);
			Assert.Equal(new[] { "retry 21", "receipt refused" }, new[] { retry.TitleText.text, retry.MessageText.text });
			retry.OnOK();
			Assert.True(EngineLoop.RunUntil(() => null != failed));
			Assert.Equal("21 receipt refused", failed);
			Assert.Equal(new[] { 21, 21 }, asked);
			// The opening sync plus two receipt attempts make three requests.
			Assert.Equal(3, m_Server.Received.Count);
			// After retries run out, an error page appears because HideErrorMessageBox was left
			// unset.
			Assert.Equal(new[] { "Error", "receipt refused" }, new[] { Popups[0].TitleText.text, Popups[0].MessageText.text });
			Popups[0].OnOK();

			// No answer at all (a closed port) is error -1; with the box hidden, no page.
			ClientRequester.ChangeServerIP("127.0.0.1:1");
			connection = ServerConnection.CreateServerConnectionUI(new RequestSyncTime(), null);
			connection.HideErrorMessageBox = true;
			connection.ConnectionFailedHandler = (errorID, errorMessage) => failed = errorID.ToString();
			Assert.True(EngineLoop.RunUntil(() => "-1" == failed));
			Assert.Empty(Popups);
			// A content-version error swaps in a fixed message; any other code keeps the server's
			// text.
			Assert.Equal("A new version of the game's content is out. The game will restart to fetch it.", ServerConnection.GetDefaultErrorMessageContent(ServerConnection.ERR_CONTENT_VERSION_OLD, "old"));
			Assert.Equal("old", ServerConnection.GetDefaultErrorMessageContent(5, "old"));
		}

		[Fact]
		public void ATimedOutRequestResendsFromItsPageThenGivesUp()
		{
			NetworkScene.Send(new RequestSyncTime());
			// Every attempt times out, since a 400 ms reply delay is longer than the 0.1 s
			// timeout.
			m_Server.DelayMilliseconds = 400;
			ClientRequester.TimeOut = 0.1f;
			ServerConnection connection = ServerConnection.CreateServerConnectionUI(new RequestBagExpand(), null);
			int asked = 0;
			bool timedOut = false, answered = false;
			// Allows one resend: asked becomes 1 at the first timeout and 2 at the second, when it
			// gives up.
			connection.CanTimeOutRetryHandler = () => ++asked < 2;
			connection.UpdateTimeOutMessageHandler = (ref ServerConnection.MessageBoxOption option) => option.message = "again?";
			connection.ConnectionTimeOutHandler = () => timedOut = true;
			connection.ConnectionSucceededHandler = group => answered = true;
			MessageBoxComponent page = NetworkScene.WaitForPage(UIUtility.POPUP_PAGE_SYSTEM);
			Assert.Equal(new[] { "No connection", "again?" }, new[] { page.TitleText.text, page.MessageText.text });
			// The timeout handler waits until the retry page is answered and the retry is
			// exhausted.
			Assert.False(timedOut);
			page.OnOK();
			Assert.True(EngineLoop.RunUntil(() => timedOut));
			Assert.Equal(2, asked);
			Assert.False(answered);
			// Giving up after a timeout leaves no popup behind.
			Assert.Empty(Popups);
		}

		[Fact]
		public void AContentVersionErrorOpensTheCoverPageThatRestartsAndOtherErrorsFail()
		{
			NetworkScene.Send(new RequestSyncTime());
			// Level "1" succeeds; level "99" is answered with the content-version error below.
			Assert.True(NetworkScene.Send(new RequestRetryLevel("1")).Contains<LevelInfoPacket>());
			bool failed = false;
			ServerConnection.CreateServerConnectionUI(new RequestRetryLevel("99"), null).ConnectionFailedHandler = (errorID, errorMessage) => failed = true;
			MessageBoxComponent page = NetworkScene.WaitForPage("Cover");
			Assert.Equal(new[] { "Error", "OK" }, new[] { page.TitleText.text, page.OKText.text });
			Assert.Empty(Popups);
			// Confirming the cover page loads EntryScene, and the failure handler is not called.
			page.OnOK();
			Assert.Equal("EntryScene", SceneManager.GetActiveScene().name);
			Assert.False(failed);

			// With nothing listening, the failure is not a content-version error, so it reaches
			// the handler and no cover page opens.
			ClientRequester.ChangeServerIP("127.0.0.1:1");
			ServerConnection.CreateServerConnectionUI(new RequestRetryLevel("99"), null).ConnectionFailedHandler = (errorID, errorMessage) => failed = true;
			Assert.True(EngineLoop.RunUntil(() => failed));
			Assert.Empty(UIPageManager.Instance.GetPageSystem("Cover").Pages);
		}

		[Fact]
		public void ALoginRedirectSendsTheNextRequestToTheNewAddress()
		{
			using (GameServer moved = new GameServer(0))
			{
				// The login reply points the client at the second server.
				m_Server.RedirectAddress = moved.Address;
				NetworkScene.Send(new RequestSyncTime());
				NetworkScene.Send(new RequestBagExpand());
				// Only the session-opening sync reaches the first server; the bag expansion goes
				// to the new address.
				Assert.Single(m_Server.Received);
				Assert.Equal(1032u, moved.Received[0].PacketID);
			}
		}

		[Fact]
		public void PagesShowWhatTheyAreGivenAndCloseBeforeTheirHandlers()
		{
			List<string> pressed = new List<string>();
			// The handler records the popup count when pressed, so "ok 0" shows the page was
			// closed before its handler ran.
			UIUtility.ShowOKPage("id_error", "plain text", () => pressed.Add("ok " + Popups.Count), Alert.MESSAGE_BOX_ALERT_ERROR);
			MessageBoxComponent created = null;
			// The last callback gets the new page before it is shown, which lets the test switch
			// it to the larger frame.
			UIUtility.ShowOKPage("Bought", "", "StoreItemsContent", null, Alert.MESSAGE_BOX_ALERT_REWARD, page => { created = page; page.SetFrameType(MessageBoxComponent.FrameType.FRAME_TYPE_LARGER); });
			UIUtility.ShowStoreYesNoPage("Buy?", "", null, Alert.MESSAGE_BOX_ALERT_QUESTION, () => pressed.Add("yes"), () => pressed.Add("no"), "30", MessageBoxComponent.MessageButtonIconType.BUTTON_ICON_TYPE_CRYSTAL, null);
			Assert.Equal(new[] { "Error", "plain text", "OK" }, new[] { Popups[0].TitleText.text, Popups[0].MessageText.text, Popups[0].OKText.text });
			Assert.Same(created, Popups[1]);
			Assert.Same(created.ContentRoot, created.GetContentGameObject().transform.parent);
			Assert.Equal(new[] { true, false }, new[] { created.LargerFrame.activeSelf, created.GeneralFrame.activeSelf });
			Assert.Equal("30", Popups[2].PriceText.text);

			// Turning buttons off and on again must reach every open popup.
			UIPageManager.Instance.EnalbePageButtons(false);
			Assert.DoesNotContain(Popups, page => page.GetComponentInChildren<Button>().interactable);
			UIPageManager.Instance.EnalbePageButtons(true);
			Assert.All(Popups, page => Assert.True(page.GetComponentInChildren<Button>().interactable));

			// Closing from the newest page down; only the yes and the first OK record anything,
			// because the second OK page has no handler.
			Popups[2].OnYes();
			Popups[1].OnOK();
			Popups[0].OnOK();
			Assert.Equal(new[] { "yes", "ok 0" }, pressed);
			// The yes handler is null here; pressing no must still work.
			UIUtility.ShowStoreYesNoPage("Buy?", "", null, Alert.MESSAGE_BOX_ALERT_QUESTION, null, () => pressed.Add("no"), "3", MessageBoxComponent.MessageButtonIconType.BUTTON_ICON_TYPE_GOLD, null);
			Popups[0].OnNo();
			Assert.Equal("no", pressed[2]);
			// A string from DateTime.ToString round-trips to the same value; unparseable text
			// gives null.
			Assert.True(UIUtility.GetDateFromString(new System.DateTime(2020, 5, 6, 7, 8, 9).ToString()) == new System.DateTime(2020, 5, 6, 7, 8, 9));
			Assert.Null(UIUtility.GetDateFromString("not a date"));
		}

		[Fact]
		public void PageTasksRunOneAtATimeByPriorityAndUniqueOnesOnce()
		{
			UIPageSystem cover = UIPageManager.Instance.GetPageSystem("Cover");
			List<string> ran = new List<string>();
			// Each task records its run and shows an OK page in the cover system, which blocks the
			// next task until it is closed.
			System.Action<string, int, bool> add = (name, priority, unique) => UIPopUpPageTask.AddTask(new UIPopUpPageTask(name, "OKPage", cover, priority, unique, task =>
			{
				ran.Add(name);
				UIUtility.ShowOKPage(name, "", null, Alert.MESSAGE_BOX_ALERT_GENERAL);
			}));
			// A runs at once because nothing is showing. The repeated unique C and the second A
			// never run.
			add("A", 10, true);
			add("B", 10, false);
			add("C", 50, true);
			add("C", 50, true);
			add("A", 60, true);
			UIPopUpPageTask.AddTask(new UIPopUpPageTask("D", "OKPage", cover, 10, false, task => ran.Add("D")));
			Assert.Equal(new[] { "A" }, ran);
			// A page in the popup system does not count against the cover queue.
			UIUtility.ShowOKPage("other", "", null, Alert.MESSAGE_BOX_ALERT_GENERAL);
			Assert.Equal("A", Assert.Single(cover.Pages).name);
			// Closing A runs C before B, since 50 outranks 10; closing C then runs B.
			for (int i = 0; i < 2; ++i)
			{
				cover.Pages[0].OnOK();
			}
			Assert.Equal(new[] { "A", "C", "B" }, ran);
			// Closing B runs D. D shows no page, so the cover system ends up empty.
			cover.Pages[0].OnOK();
			Assert.Equal(new[] { "A", "C", "B", "D" }, ran);
			Assert.Empty(cover.Pages);
			Assert.Single(Popups);
		}
	}
}

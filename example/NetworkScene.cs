using System;
using System.Collections.Generic;
using GalriVo.Inverse.Server;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace GalriVo.Inverse.Example
{
	/// <summary>
	/// The game talks to the server stand-in: a session opens, requests go out with the player's
	/// identity, and errors, time-outs and a redirect take their pages and paths.
	/// </summary>
	public static class NetworkScene
	{
		/// <summary>
		/// Starts the server stand-in on a free loopback port, points the game's config at it and
		/// makes the player and bag systems, as the game has them up before its first request.
		/// </summary>
		public static GameServer StartGame()
		{
			GameServer server = new GameServer(0);
			GameConfig.Instance.Config.ServerAddress = server.Address;
			_ = PlayerSystem.Instance;
			_ = BagSystem.Instance;
			return server;
		}

		/// <summary>
		/// Sends the request as the game's systems do and runs frames until it is settled; the
		/// reply's packets, or null when it failed.
		/// </summary>
		public static ServerRepliedPacketGroup Send(ClientRequester request)
		{
			ServerConnection connection = ServerConnection.CreateServerConnectionUI(request, null);
			ServerRepliedPacketGroup reply = null;
			bool settled = false;
			connection.ConnectionSucceededHandler = group => { reply = group; settled = true; };
			connection.ConnectionFailedHandler = (errorID, errorMessage) => { Console.WriteLine("  failed: error " + errorID + " " + errorMessage); settled = true; };
			connection.ConnectionTimeOutHandler = () => { Console.WriteLine("  timed out"); settled = true; };
			EngineLoop.RunUntil(() => settled);
			return reply;
		}

		/// <summary>
		/// The open page of a page system, after running frames until one opens.
		/// </summary>
		public static MessageBoxComponent WaitForPage(string pageSystem)
		{
			List<MessageBoxComponent> pages = UIPageManager.Instance.GetPageSystem(pageSystem).Pages;
			EngineLoop.RunUntil(() => pages.Exists(each => null != each));
			MessageBoxComponent page = pages.Find(each => null != each);
			Console.WriteLine("  page " + page.name + " on " + pageSystem + ": " + page.TitleText.text + " / " + page.MessageText.text);
			return page;
		}

		public static void Run()
		{
			using (GameServer entry = StartGame())
			using (GameServer server = new GameServer(0))
			{
				entry.RedirectAddress = server.Address;
				Console.WriteLine("entry server at " + entry.Address + ", it sends sessions on to " + server.Address);
				Print("session", Send(new RequestSyncTime()));
				Console.WriteLine("  player " + PlayerSystem.Instance.PlayerInfo.PlayerID + ", crystal " + BagSystem.Instance.Crystal + ", gold " + BagSystem.Instance.Gold + ", bag " + BagSystem.Instance.CurrentBagCapacity + " (+" + BagSystem.Instance.BagInfoObject.BagSlotSize + ")");

				Print("buy store item 302", Send(new RequestStoreBuyItem(302)));
				Print("recover stamina x2", Send(new RequestStaminaRecover(2)));
				Console.WriteLine("  max stamina " + PlayerSystem.Instance.MaxStamina + ", crystal " + BagSystem.Instance.Crystal);
				Print("expand bag", Send(new RequestBagExpand()));
				Console.WriteLine("  bag " + BagSystem.Instance.CurrentBagCapacity + ", crystal " + BagSystem.Instance.Crystal);
				Print("sell items", Send(new RequestSellItems(new List<ulong> { 7, 8 })));
				Print("retry level 1", Send(new RequestRetryLevel("1")));
				RequestSchema last = server.Received[server.Received.Count - 1];
				Console.WriteLine("  the game server got player " + last.PlayerID + ", packet " + last.PacketID + ", request code " + last.RequestCode + "; the entry server " + entry.Received.Count + " request(s)");

				Console.WriteLine("retry level 99, a level this content lacks:");
				ServerConnection.CreateServerConnectionUI(new RequestRetryLevel("99"), null);
				WaitForPage("Cover").OnOK();
				Console.WriteLine("  scene after OK: " + SceneManager.GetActiveScene().name);

				Console.WriteLine("buy an IAP item for currency, retried once:");
				ServerConnection connection = ServerConnection.CreateServerConnectionUI(new RequestStoreBuyItem(401), null);
				int tries = 0;
				connection.CanConnectionFailedRetryHandler = errorID => ++tries < 2;
				connection.ConnectionFailedHandler = (errorID, errorMessage) => Console.WriteLine("  failed after " + tries + " tries: error " + errorID);
				WaitForPage(UIUtility.POPUP_PAGE_SYSTEM).OnOK();
				WaitForPage(UIUtility.POPUP_PAGE_SYSTEM).OnOK();

				Console.WriteLine("the server answers late:");
				server.DelayMilliseconds = 500;
				ClientRequester.TimeOut = 0.2f;
				connection = ServerConnection.CreateServerConnectionUI(new RequestSyncTime(), null);
				connection.CanTimeOutRetryHandler = () => true;
				connection.ConnectionSucceededHandler = group => Console.WriteLine("  answered after the time-out page's OK");
				MessageBoxComponent timeOutPage = WaitForPage(UIUtility.POPUP_PAGE_SYSTEM);
				server.DelayMilliseconds = 0;
				timeOutPage.OnOK();
				EngineLoop.RunUntil(() => null == UnityEngine.Object.FindObjectOfType<ServerConnection>());
			}
		}

		private static void Print(string what, ServerRepliedPacketGroup group)
		{
			Console.WriteLine(what + (null != group && 0 == group.Packets.Count ? ": acknowledged" : ":"));
			foreach (IPacketReadable each in null == group ? new List<IPacketReadable>() : group.Packets)
			{
				Console.WriteLine("  " + each.GetType().Name + " " + Newtonsoft.Json.JsonConvert.SerializeObject(each.GetType().GetField("Data")?.GetValue(each)));
			}
		}
	}
}

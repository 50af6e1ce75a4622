/*
 * Drives PacketReader.Analysis end to end. A reply with four packets is decoded into a
 * ServerRepliedPacketGroup, and that group goes to each IPacketProcessable registered with
 * PacketActionManager, in ascending Priority order, as the log entries show. Recorder processors
 * can register or unregister other processors while a dispatch is running. The test shows that
 * such changes apply only once the current group has gone to every processor.
 */
using System.Collections.Generic;
using GalriVo.Inverse.Example;
using GalriVo.Inverse.Packet;
using Xunit;

namespace GalriVo.Inverse.Tests
{
	public class PacketTests : EngineTest
	{
		/// <summary>
		/// Test processor that keeps the last group it received and appends its Priority to a
		/// shared log. Its optional Unregisters and Registers targets let one dispatch change the
		/// registered set.
		/// </summary>
		class Recorder : IPacketProcessable
		{
			public int Priority { get; set; }
			/// <summary>
			/// One list is shared by all Recorders, so its order is the dispatch order across
			/// processors.
			/// </summary>
			public List<string> Log;
			public ServerRepliedPacketGroup Seen;
			/// <summary>
			/// Removed from the manager inside Process, during the dispatch that called it.
			/// </summary>
			public Recorder Unregisters;
			public Recorder Registers;

			public void Process(ServerRepliedPacketGroup packetGroup)
			{
				Seen = packetGroup;
				Log.Add(Priority.ToString());
				if (Unregisters != null)
				{
					PacketActionManager.Instance.Unregister(Unregisters);
				}
				if (Registers != null)
				{
					PacketActionManager.Instance.Register(Registers);
				}
			}
		}

		[Fact]
		public void AnalysisDecodesRegisteredPacketsAndHandsTheGroupToProcessorsByPriority()
		{
			List<string> log = new List<string>();
			// Only late, early and middle are registered up front; first is added by middle during
			// the first dispatch.
			Recorder late = new Recorder { Priority = PacketActionManager.Process_Priority_LOW, Log = log };
			Recorder early = new Recorder { Priority = PacketActionManager.Process_Priority_HIGH, Log = log, Unregisters = late };
			Recorder first = new Recorder { Priority = 0, Log = log };
			Recorder middle = new Recorder { Priority = PacketActionManager.Process_Priority_MEDIUM, Log = log, Registers = first };
			PacketActionManager.Instance.Register(late);
			PacketActionManager.Instance.Register(early);
			PacketActionManager.Instance.Register(middle);

			ReplyPacketSchema reply = new ReplyPacketSchema();
			// Of these four packets only two reach the group. The second carries a single byte,
			// the third a truncated payload, and both are dropped without failing the analysis.
			reply.ServerPackets.Add(PacketScene.Packet(268435713, new ReplyLoginSchema { PlayerID = 42, SessionID = "s" }));
			reply.ServerPackets.Add(new PacketDataSchema { PacketID = 999, PacketData = new byte[] { 1 } });
			reply.ServerPackets.Add(new PacketDataSchema { PacketID = 268437506, PacketData = new byte[] { (byte) '{', (byte) 'x' } });
			reply.ServerPackets.Add(PacketScene.Packet(268437504, new ReplyStoreListSchema()));
			// Analysis both decodes the reply and dispatches the resulting group, so the Recorders
			// have already run when it returns.
			ServerRepliedPacketGroup group = PacketReader.Instance.Analysis(reply);

			Assert.Equal(2, group.Packets.Count);
			Assert.Equal(42UL, group.ReplyPacket<LoginPacket>().Data.PlayerID);
			Assert.True(group.Contains<ReplyStoreList>());
			Assert.False(group.Contains<ReplyStoreBuyItem>());
			// The low-priority processor still ran: removal during processing waits for the end. The
			// processor registered meanwhile waits for the next group.
			Assert.Equal(new[] { "1", "50", "100" }, log);
			Assert.Same(group, late.Seen);

			log.Clear();
			// An empty reply is still dispatched. first, registered during the previous group, now
			// runs ahead with priority 0, and late no longer appears.
			PacketReader.Instance.Analysis(new ReplyPacketSchema());
			Assert.Equal(new[] { "0", "1", "50" }, log);
			// The manager is shared across tests, so this test removes the processors it left
			// registered; late was already removed by early.
			PacketActionManager.Instance.Unregister(early);
			PacketActionManager.Instance.Unregister(middle);
			PacketActionManager.Instance.Unregister(first);
		}
	}
}

/*
 * Runs three seconds of empty frames, then builds a reply of three packets by hand and reads it
 * with PacketReader.Analysis. It prints each packet read and the login packet's fields.
 */
using System;
using GalriVo.Inverse.Packet;
using GalriVo.Utility;
using UnityEngine;

namespace GalriVo.Inverse.Example
{
	/// <summary>
	/// An empty scene runs for a few seconds, then one reply built here is read into packets.
	/// </summary>
	public static class PacketScene
	{
		public static void Run()
		{
			EngineLoop.Run(3f);
			Console.WriteLine("engine time after the empty scene: " + Time.time.ToString("F1") + " s");

			ReplyPacketSchema reply = new ReplyPacketSchema();
			reply.ServerPackets.Add(Packet(268435713, new ReplyLoginSchema { PlayerID = 7, PrivateID = "private", SessionID = "session" }));
			reply.ServerPackets.Add(Packet(268437504, new ReplyStoreListSchema()));
			// This packet has an ID and a zero-length payload, unlike the two serialized ones
			// above.
			reply.ServerPackets.Add(new PacketDataSchema { PacketID = 12345, PacketData = new byte[0] });
			ServerRepliedPacketGroup group = PacketReader.Instance.Analysis(reply);
			foreach (IPacketReadable each in group.Packets)
			{
				Console.WriteLine("read packet " + each.PacketID() + ": " + each.GetType().Name);
			}
			// Picks the login packet out of the group by its type.
			LoginPacket login = group.ReplyPacket<LoginPacket>();
			Console.WriteLine("login player " + login.Data.PlayerID + ", session " + login.Data.SessionID);
		}

		public static PacketDataSchema Packet<T>(uint packetID, T data)
		{
			// The payload is the data serialized by Serializer, stored under the given ID.
			return new PacketDataSchema { PacketID = packetID, PacketData = Serializer.Serialize(data) };
		}
	}
}

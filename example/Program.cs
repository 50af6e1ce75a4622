using System;
using System.Collections.Generic;
using UnityEngine;

namespace GalriVo.Inverse.Example
{
	/// <summary>
	/// The start. Unity hosts the game's scripts; here a console program does the host's part: it
	/// builds each scene's objects, drives the engine loop and plays the player. Name scenes on
	/// the command line to run only those.
	/// </summary>
	public static class Program
	{
		static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>
		{
			{ "packets", PacketScene.Run },
			{ "network", NetworkScene.Run },
			{ "battle", BattleScene.Run },
			{ "equipment", EquipmentScene.Run },
			{ "store", StoreScene.Run },
		};

		public static int Main(string[] args)
		{
			foreach (KeyValuePair<string, Action> scene in Scenes)
			{
				if (args.Length == 0 || Array.IndexOf(args, scene.Key) >= 0)
				{
					Console.WriteLine("== scene: " + scene.Key);
					EngineLoop.Reset();
					scene.Value();
				}
			}
			EngineLoop.Reset();
			return 0;
		}
	}
}

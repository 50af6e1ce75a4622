/*
 * Walks the equipment screens: a tile and a detail view for slot 0 of team member 0, a lock
 * toggle, then a change page that moves the item to member 1. Both views are then reused in their
 * empty-slot state. Next it builds the battle objects, spawns monster 2 and steps frames, printing
 * each animation change and where the shadow sits. PrintTexts dumps every Text under a view, so
 * each stage's output shows the visible labels.
 */
using System;
using System.Collections.Generic;
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

namespace GalriVo.Inverse.Example
{
	/// <summary>
	/// The equipment views for the first hero's item and for the second hero's empty slot, moving
	/// the item from one to the other; then a monster's animation and its shadow in the battle.
	/// </summary>
	public static class EquipmentScene
	{
		public static void Run()
		{
			// Member 0 owns the item and member 1 receives it; the item is the one in owner slot
			// 0.
			TeamInfo team = TeamSystem.Instance.GetActiveTeam();
			TeamInfo.MemberInfo owner = team.GetMemberInfoByMemberIndex(0);
			TeamInfo.MemberInfo newOwner = team.GetMemberInfoByMemberIndex(1);
			EquipmentInfo equipment = owner.GetEquipment(0);

			EquipmentItem tile = Spawn<EquipmentItem>("UI/EquipmentItem");
			tile.InitEquipItem(equipment);
			Console.WriteLine("Tile: frame " + tile.GetFrameSprite().name + ", portrait " + tile.GetPotraitSprite().name + ", max " + tile.GetMaxActive() + ", in use " + tile.GetUseActive());

			EquipmentDetailView detail = Spawn<EquipmentDetailView>("UI/EquipmentDetailView");
			// The handler flips the item's own IsLock, so after the tap below the printed flag and
			// the lock icon's state can be compared.
			detail.SetLockButtonHandler(() => equipment.IsLock = !equipment.IsLock);
			detail.InitEquipInfo(equipment, true);
			// Half a second of frames lets the view's per-frame work run before its labels are
			// read.
			EngineLoop.Run(0.5f);
			PrintTexts(owner.Info.Name + "'s " + equipment.Name, detail.gameObject);
			Console.WriteLine("  name colour " + detail.transform.Find("Name").GetComponent<Text>().color);

			// The player taps the lock button.
			detail.OnLockButtonClick();
			Console.WriteLine("Locked: " + equipment.IsLock + ", lock icon " + detail.transform.Find("LockButton/Lock").gameObject.activeSelf);

			// The callback gets the opened page; only then does its content view exist to be
			// initialised with the tile and both members.
			UIUtility.ShowOKPage("Change equipment", "", "EquipmentChangeContent", null, MessageBoxComponent.MessageAlertType.MESSAGE_BOX_ALERT_QUESTION, page =>
			{
				EquipmentChangeContentView content = page.GetContentGameObject().GetComponent<EquipmentChangeContentView>();
				content.Init(tile, owner, newOwner);
				content.SetMessageText(equipment.Name + ": " + owner.Info.Name + " -> " + newOwner.Info.Name);
				PrintTexts("Change", content.gameObject);
				Console.WriteLine("  portraits " + content.transform.Find("Hero").GetComponent<Image>().sprite.name + " -> " + content.transform.Find("NewOwner").GetComponent<Image>().sprite.name);
			});

			// The same tile and detail objects stand for the new owner's empty slot rather than
			// new ones being spawned.
			tile.SetNonEquipment();
			detail.SetNonEquip();
			EngineLoop.Run(0.5f);
			Console.WriteLine("Tile: portrait " + tile.GetPotraitSprite().name + ", star shown " + tile.GetStarRankActive());
			PrintTexts(newOwner.Info.Name + "'s empty slot", detail.gameObject);
			detail.OnCloseButtonClick();
			Console.WriteLine("Detail view shown: " + detail.gameObject.activeSelf);

			RunMonsterAnimation();
		}

		/// <summary>
		/// An ogre in the battle enters, attacks and casts, a shadow on its root bone; its animation
		/// changes and handled events are printed.
		/// </summary>
		static void RunMonsterAnimation()
		{
			// Build creates the MonsterTeam object that SpawnMonster registers the monster with,
			// so it must run first.
			BattleScene.Build();
			MonsterComponent monster = BattleScene.SpawnMonster(2, new Vector3(0.0f, 3.0f, 0.0f));
			SpineAnimationController controller = monster.GetComponent<SpineAnimationController>();
			controller.ResetBoundingBoxHandler += () => Console.WriteLine("  bounding box reset");
			ShadowComponent shadow = AddShadow(monster);

			// Holds the last printed track-0 text; watch prints only when it changes, so each
			// animation switch appears once with its engine time.
			string playing = null;
			Action watch = () =>
			{
				TrackEntry entry = controller.SpineAnimation.state.GetCurrent(0);
				string now = (null == entry ? "none" : entry.Animation.Name) + " x" + controller.SpineAnimation.state.TimeScale;
				if (now != playing)
				{
					playing = now;
					Console.WriteLine(string.Format("{0:0.00}s {1}: {2}", Time.time, monster.name, now));
				}
			};
			// Three rounds of 45 frames: "atk" starts after the first, "Cast" after the second,
			// and the null round only lets Cast play out, 135 frames in all.
			foreach (string animation in new[] { "atk", "Cast", null })
			{
				for (int i = 0; i < 45; ++i)
				{
					EngineLoop.Step();
					watch();
				}
				if (null != animation)
				{
					monster.RunAnimation(animation);
					// Checking right after RunAnimation prints the switch before the next frame
					// advances it.
					watch();
				}
			}

			monster.transform.position = new Vector3(1.5f, 2.0f, 0.0f);
			// One frame after the move lets the shadow follow before both positions are printed.
			EngineLoop.Step();
			Console.WriteLine("Shadow at " + shadow.transform.position + " under the ogre at " + monster.transform.position);
		}

		public static ShadowComponent AddShadow(MonsterComponent monster)
		{
			ShadowComponent shadow = new GameObject("Shadow").AddComponent<ShadowComponent>();
			shadow.Init(monster.GetComponent<SkeletonAnimation>());
			return shadow;
		}

		public static T Spawn<T>(string prefabName) where T : Component
		{
			// Returns the prefab copy's T component, or null if the prefab has none.
			return UnityEngine.Object.Instantiate(Resources.Load<GameObject>(prefabName)).GetComponent<T>();
		}

		static void PrintTexts(string title, GameObject view)
		{
			List<string> texts = new List<string>();
			foreach (Text text in view.GetComponentsInChildren<Text>())
			{
				// Each entry is the object's name and its quoted text.
				texts.Add(text.name + " \"" + text.text + "\"");
			}
			Console.WriteLine(title + ": " + string.Join(", ", texts));
		}
	}
}

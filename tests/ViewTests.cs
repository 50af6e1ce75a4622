/*
 * Tests equipment UI views and battle Spine components under the test engine. Covered are the
 * EquipmentItem tile and EquipmentDetailView filled from an EquipmentInfo, the change-owner
 * content view, the monster skill icon, a shadow that follows a root bone, and
 * SpineAnimationController's queueing, overrides, colour and event handlers. Views are spawned
 * from prefabs and inspected by child path, so the paths asserted here must match each prefab's
 * hierarchy. EngineLoop.Step and Run advance frames and time so that Start, animations and timed
 * updates take place.
 */
using System.Collections.Generic;
using GalriVo.Inverse.Example;
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace GalriVo.Inverse.Tests
{
	public class ViewTests : EngineTest
	{
		/// <summary>
		/// transform.Find returns null for a path that does not exist, so a renamed child makes the
		/// test throw instead of failing an assertion.
		/// </summary>
		static T Child<T>(Component view, string path) where T : Component
		{
			return view.transform.Find(path).GetComponent<T>();
		}

		static bool Shown(Component view, string path)
		{
			// Uses activeSelf, the object's own flag, so a hidden parent does not affect the
			// result.
			return view.transform.Find(path).gameObject.activeSelf;
		}

		static string Animation(SpineAnimationController controller)
		{
			// Reads track 0 only; returns null when that track has no current entry.
			TrackEntry entry = controller.SpineAnimation.state.GetCurrent(0);
			return null == entry ? null : entry.Animation.Name;
		}

		[Fact]
		public void TileShowsItemClearsOverlaysAndEmptySlot()
		{
			EquipmentItem tile = EquipmentScene.Spawn<EquipmentItem>("UI/EquipmentItem");
			// These overlays are switched on first so the next call can be shown to switch them
			// off.
			tile.SetSelectRingActive(true);
			tile.SetSellSlotActive(true);
			tile.SetIsChooseActive(true);
			tile.SetItemText("x2");
			tile.SetItemTextActive(true);
			tile.SetUseSprite(null);

			// IsUse3 brings back the in-use icon cleared just above; the lock, new, max and star
			// marks follow the info's flags.
			tile.InitEquipItem(new EquipmentInfo { ID = 3003, TotalLevel = 40, IsLock = true, IsNew = true, IsUse3 = true });
			Assert.Equal("frame_rank_2", tile.GetFrameSprite().name);
			Assert.Equal("equip_sage_robe", tile.GetPotraitSprite().name);
			Assert.Equal("12", Child<Text>(tile, "Star/Rank").text);
			Assert.True(SpriteManager.Instance.GetRankColorFromStar(12) == Child<Image>(tile, "Star").color);
			Assert.True(Shown(tile, "IsLock") && Shown(tile, "IsNew") && tile.GetMaxActive() && tile.GetUseActive() && tile.GetStarRankActive());
			Assert.Equal("icon_in_use", tile.GetUseSprite().name);
			Assert.False(Shown(tile, "SelectRing") || Shown(tile, "SellSlot") || Shown(tile, "IsSell") || tile.GetItemTextActive());
			// The item text is hidden but its value is kept.
			Assert.Equal("x2", tile.GetItemText());

			// A null info keeps the item.
			tile.InitEquipItem(null);
			Assert.Equal(3003, tile.EquipmentInfo.ID);

			tile.SetUpgradeRingActive(true, 3);
			Assert.True(Shown(tile, "UpgradeRing"));
			Assert.Equal("3", Child<Text>(tile, "UpgradeRing/Index").text);
			tile.SetUpgradeRingActive(false);
			// Turning the ring off resets its index text to 0.
			Assert.Equal("0", Child<Text>(tile, "UpgradeRing/Index").text);

			// Clearing the tile hides the star, in-use, max and lock marks. The new mark and the
			// frame sprite stay as they were.
			tile.SetNonEquipment();
			Assert.Null(tile.EquipmentInfo);
			Assert.Equal("equip_empty", tile.GetPotraitSprite().name);
			Assert.False(tile.GetStarRankActive() || tile.GetUseActive() || tile.GetMaxActive() || Shown(tile, "IsLock"));
			Assert.True(Shown(tile, "IsNew"));
			Assert.Equal("frame_rank_2", tile.GetFrameSprite().name);
		}

		[Fact]
		public void DetailViewShowsTheTeamsItemLocksAndEmptySlot()
		{
			// The first equipment of the active team's first member, used later as the "Iron
			// Sword".
			EquipmentInfo sword = TeamSystem.Instance.GetActiveTeam().GetMemberInfoByMemberIndex(0).GetEquipment(0);
			EquipmentDetailView detail = EquipmentScene.Spawn<EquipmentDetailView>("UI/EquipmentDetailView");
			int handled = 0;
			detail.SetLockButtonHandler(() => ++handled);
			detail.InitEquipInfo(sword, true);
			EngineLoop.Run(0.6f);

			Assert.Equal("Iron Sword", Child<Text>(detail, "Name").text);
			// Rich-text size tags around current level 5 and maximum 30.
			Assert.Equal("<size=25>5</size><size=20>/</size><size=22>30</size>", Child<Text>(detail, "Level").text);
			Assert.Equal(new[] { "28", "56", "14", "0" }, new[] { Child<Text>(detail, "HP").text, Child<Text>(detail, "Atk").text, Child<Text>(detail, "SP").text, Child<Text>(detail, "Def").text });
			// A slot with no effect to show is left empty.
			Assert.Equal(new[] { "Critical rate +5%", "Critical damage +12.5%", "" }, new[] { Child<Text>(detail, "Effect1").text, Child<Text>(detail, "Effect2").text, Child<Text>(detail, "Effect3").text });
			Assert.True((Color)new Color32(204, 204, 204, 255) == Child<Text>(detail, "Name").color);
			Assert.True((Color)new Color32(129, 129, 129, 255) == Child<Image>(detail, "BG").color);
			Assert.True((Color)new Color32(188, 188, 188, 255) == Child<Image>(detail, "Quality").color);
			Assert.Equal(SpriteManager.WeaponTypeSprite, Child<Image>(detail, "Type").sprite.name);
			Assert.Equal("frame_rank_0", Child<Image>(detail, "Frame").sprite.name);
			Assert.Equal("equip_iron_sword", Child<Image>(detail, "Potrait").sprite.name);
			// Passing true to InitEquipInfo shows the lock button; the later call with false hides
			// it. The item starts unlocked.
			Assert.True(Shown(detail, "LockButton") && Shown(detail, "LockButton/UnLock") && !Shown(detail, "LockButton/Lock"));

			// The click invokes the handler once and flips the lock icons.
			detail.OnLockButtonClick();
			Assert.Equal(1, handled);
			Assert.True(Shown(detail, "LockButton/Lock") && !Shown(detail, "LockButton/UnLock"));

			// The empty slot shows placeholder texts, a white name, and no star or max mark. The
			// lock icon keeps its last state.
			detail.SetNonEquip();
			EngineLoop.Run(0.6f);
			Assert.Equal("No equipment", Child<Text>(detail, "Name").text);
			Assert.Equal("0/0", Child<Text>(detail, "Level").text);
			Assert.Equal("No additional effects", Child<Text>(detail, "Effect1").text);
			Assert.Equal("", Child<Text>(detail, "Effect2").text);
			Assert.Equal("equip_empty", Child<Image>(detail, "Potrait").sprite.name);
			Assert.True(Color.white == Child<Text>(detail, "Name").color);
			Assert.False(Shown(detail, "Star") || Shown(detail, "Max"));
			Assert.True(Shown(detail, "LockButton/Lock"));

			// Closing deactivates the view's own GameObject.
			detail.OnCloseButtonClick();
			Assert.False(detail.gameObject.activeSelf);
		}

		[Fact]
		public void ChangeContentCopiesTheTileAndShowsBothHeroes()
		{
			TeamInfo team = TeamSystem.Instance.GetActiveTeam();
			EquipmentItem tile = EquipmentScene.Spawn<EquipmentItem>("UI/EquipmentItem");
			tile.InitEquipItem(new EquipmentInfo { ID = 3002, TotalLevel = 20 });
			EquipmentChangeContentView content = null;
			// The callback runs before ShowOKPage returns, since content is read right after the
			// call.
			UIUtility.ShowOKPage("Change", "", "EquipmentChangeContent", null, MessageBoxComponent.MessageAlertType.MESSAGE_BOX_ALERT_QUESTION, page =>
			{
				content = page.GetContentGameObject().GetComponent<EquipmentChangeContentView>();
				content.Init(tile, team.GetMemberInfoByMemberIndex(0), team.GetMemberInfoByMemberIndex(2));
				content.SetMessageText("Move it?");
			});

			// The frame and portrait sprites are the tile's own sprite instances, not copies.
			Assert.Same(tile.GetFrameSprite(), Child<Image>(content, "Frame").sprite);
			Assert.Same(tile.GetPotraitSprite(), Child<Image>(content, "Potrait").sprite);
			Assert.Equal("7", Child<Text>(content, "Star/Rank").text);
			Assert.True(SpriteManager.Instance.GetRankColorFromStar(7) == Child<Image>(content, "Star").color);
			Assert.True(Shown(content, "Max"));
			Assert.Equal("class_attack", Child<Image>(content, "Hero").sprite.name);
			Assert.Equal("class_heal", Child<Image>(content, "NewOwner").sprite.name);
			Assert.Equal("Move it?", Child<Text>(content, "Message").text);

			// An unwired portrait is left alone; the new owner's is still shown.
			BattleScene.Set(content, "m_HeroPortrait", null);
			content.Init(tile, team.GetMemberInfoByMemberIndex(0), team.GetMemberInfoByMemberIndex(1));
			Assert.Equal("class_defense", Child<Image>(content, "NewOwner").sprite.name);
		}

		[Fact]
		public void SkillIconStartsDefaultOrHiddenAndShowsANamedIcon()
		{
			Sprite defaultIcon = Resources.Load<Sprite>("Sprites/skill_none");
			List<Image> icons = new List<Image>();
			// Two icons are built, one with a default sprite and one without, both starting at
			// half alpha.
			foreach (Sprite each in new[] { defaultIcon, null })
			{
				GameObject go = new GameObject("SkillIcon", typeof(Image));
				Image icon = go.GetComponent<Image>();
				icon.color = new Color(1, 1, 1, 0.5f);
				ShowMonsterSkillIconComponent component = go.AddComponent<ShowMonsterSkillIconComponent>();
				BattleScene.Set(component, "m_SkillIcon", icon);
				BattleScene.Set(component, "m_DefaultSkillIcon", each);
				icons.Add(icon);
			}
			// One step runs Start on both components.
			EngineLoop.Step();

			// With a default sprite, the icon keeps it and keeps its alpha; without one, it is
			// made fully transparent.
			Assert.Same(defaultIcon, icons[0].sprite);
			Assert.Equal(0.5f, icons[0].color.a);
			Assert.Null(icons[1].sprite);
			Assert.Equal(0.0f, icons[1].color.a);

			// Showing a named icon loads that sprite and makes the icon fully opaque.
			icons[1].GetComponent<ShowMonsterSkillIconComponent>().UpdateSkillIcon("skill_quake");
			Assert.Equal("skill_quake", icons[1].sprite.name);
			Assert.Equal(1.0f, icons[1].color.a);
		}

		[Fact]
		public void ShadowFollowsTheMonstersRootBone()
		{
			BattleScene.Build();
			MonsterComponent monster = BattleScene.SpawnMonster(1, new Vector3(-2.0f, 3.0f, 0.0f));
			ShadowComponent shadow = EquipmentScene.AddShadow(monster);
			Assert.Equal("root", shadow.BindingBoneName);
			EngineLoop.Step();
			// After one step the shadow sits at the monster's position, with root bone X at its
			// initial value.
			Assert.True(new Vector3(-2.0f, 3.0f, 0.0f) == shadow.transform.position);

			monster.transform.position = new Vector3(1.0f, 2.0f, 0.0f);
			monster.transform.localScale = new Vector3(2.0f, 2.0f, 1.0f);
			Bone root = monster.GetComponent<SkeletonAnimation>().skeleton.RootBone;
			root.X = 0.5f;
			EngineLoop.Step();
			// Worked case: monster x 1 plus bone X 0.5 times scale 2 gives 2, and y stays 2.
			Assert.True(new Vector3(2.0f, 2.0f, 0.0f) == shadow.transform.position);
		}

		[Fact]
		public void MonsterAnimationsQueueIdleAndTakeOverrides()
		{
			BattleScene.Build();
			SpineAnimationController ogre = BattleScene.SpawnMonster(2, Vector3.zero).GetComponent<SpineAnimationController>();
			AnimationState state = ogre.SpineAnimation.state;
			// Spawning plays Enter with idle queued after it.
			Assert.Equal("Enter", Animation(ogre));
			Assert.False(ogre.IsEnterAnimationFinished);
			Assert.Equal("idle", state.GetCurrent(0).Next.Animation.Name);
			EngineLoop.Run(0.7f);
			Assert.True(ogre.IsEnterAnimationFinished);
			Assert.Equal("idle", Animation(ogre));

			// For this monster "atk" plays PowerAtk, again followed by idle.
			ogre.PlayAnimation("atk");
			Assert.Equal("PowerAtk", Animation(ogre));
			Assert.Equal("idle", state.GetCurrent(0).Next.Animation.Name);
			// "idle_add" appends a further idle after those already queued.
			ogre.PlayAnimation("idle_add");
			Assert.Equal("idle", state.GetCurrent(0).Next.Next.Animation.Name);

			ogre.PlayAnimation("idle");
			// Queues an entry that ends at 0.3 while idle stays current.
			ogre.PlayAttackAnimation(false, 0.3f);
			Assert.Equal(0.3f, state.GetCurrent(0).Next.EndTime);
			Assert.Equal("idle", Animation(ogre));

			// The skill overrides replace what "atk" and "Cast" play.
			ogre.SetSkillAttackAnimation("Cast");
			ogre.SetSkillCastAnimation("PowerAtk");
			ogre.PlayAnimation("atk");
			Assert.Equal("Cast", Animation(ogre));
			ogre.PlayAnimation("Cast");
			Assert.Equal("PowerAtk", Animation(ogre));
			// A null or empty override is cleared, so "Cast" plays itself again.
			ogre.SetSkillAttackAnimation(null);
			ogre.SetSkillCastAnimation("");
			ogre.PlayAnimation("Cast");
			Assert.Equal("Cast", Animation(ogre));

			Assert.Equal(0.25f, ogre.CastingAnimationMixDuration);
			// The getter reads back the colour written to the skeleton's channels.
			ogre.SkeletonColor = new Color(1, 0, 0, 0.5f);
			Assert.Equal(0.0f, ogre.Skeleton.G);
			Assert.True(new Color(1, 0, 0, 0.5f) == ogre.SkeletonColor);

			ogre.PlayAnimation("Exit");
			Assert.False(ogre.IsExitAnimationFinished);
			EngineLoop.Run(0.7f);
			Assert.True(ogre.IsExitAnimationFinished);
		}

		[Fact]
		public void SkeletonEventsReachTheirHandlers()
		{
			BattleScene.Build();
			SpineAnimationController slime = BattleScene.SpawnMonster(1, Vector3.zero).GetComponent<SpineAnimationController>();
			SpineAnimationController ogre = BattleScene.SpawnMonster(2, Vector3.zero).GetComponent<SpineAnimationController>();
			List<string> events = new List<string>();
			slime.MoveStartEventHandler += () => events.Add("StartMove");
			slime.MoveEndEventHandler += () => events.Add("EndMove");
			ogre.ResetBoundingBoxHandler += () => events.Add("ResetBoundingBox");
			EngineLoop.Run(0.7f);
			// After 0.7 s only the ogre's ResetBoundingBox has fired; the slime has sent no move
			// events yet.
			Assert.Equal(new[] { "ResetBoundingBox" }, events);

			slime.PlayAnimation("atk");
			EngineLoop.Run(0.2f);
			// The slime's attack raises StartMove within 0.2 s and EndMove by 0.6 s, and the audio
			// manager's clip becomes 201.
			Assert.Equal(new[] { "ResetBoundingBox", "StartMove" }, events);
			EngineLoop.Run(0.4f);
			Assert.Equal(new[] { "ResetBoundingBox", "StartMove", "EndMove" }, events);
			AudioSource audio = GameObject.Find("AudioManager").GetComponent<AudioSource>();
			Assert.Equal("201", audio.clip.name);

			// PlaySpeed halves the ogre's attack until the next animation resets it; JumpTo loops idle.
			ogre.PlayAnimation("atk");
			EngineLoop.Run(0.25f);
			Assert.Equal(0.5f, ogre.SpineAnimation.state.TimeScale);
			EngineLoop.Run(0.2f);
			// The ogre's attack switches the audio manager's clip to 301.
			Assert.Equal("301", audio.clip.name);
			ogre.PlayAnimation("Cast");
			// Starting a new animation resets the halved time scale to 1.
			Assert.Equal(1.0f, ogre.SpineAnimation.state.TimeScale);
			EngineLoop.Run(0.7f);
			Assert.Equal("idle", Animation(ogre));
			Assert.True(ogre.SpineAnimation.state.GetCurrent(0).Loop);

			// A controller whose skeleton nothing used before its Start hears the events as well.
			GameObject bare = new GameObject("Bare");
			SkeletonAnimation skeleton = bare.AddComponent<SkeletonAnimation>();
			skeleton.skeletonDataAsset = new SkeletonDataAsset();
			skeleton.skeletonDataAsset.skeletonJSON = Resources.Load<TextAsset>("Spine/ogre");
			// The skeleton is built before the controller is added, so the controller must hook
			// its events onto a skeleton that already exists.
			skeleton.Initialize(true);
			SpineAnimationController controller = bare.AddComponent<SpineAnimationController>();
			controller.ResetBoundingBoxHandler += () => events.Add("Bare");
			// One step runs the controller's Start before any animation is played.
			EngineLoop.Step();
			controller.PlayAnimation("Enter");
			EngineLoop.Run(0.7f);
			Assert.Equal("Bare", events[events.Count - 1]);
		}

		[Fact]
		public void EquipmentMaxLevelRanksAndDescriptions()
		{
			EquipmentInfo robe = new EquipmentInfo { ID = 3003, TotalLevel = 39 };
			Assert.False(robe.IsMax);
			robe.TotalLevel = 40;
			Assert.True(robe.IsMax);

			int[] stars = { 0, 1, 5, 6, 10, 25, 26 };
			string[] frames = { "frame_rank_0", "frame_rank_0", "frame_rank_0", "frame_rank_1", "frame_rank_1", "frame_rank_4", "frame_rank_4" };
			for (int i = 0; i < stars.Length; ++i)
			{
				Assert.Equal(frames[i], SpriteManager.Instance.GetRankFrameFromStar(stars[i]).name);
			}
			Assert.False(SpriteManager.Instance.GetRankColorFromStar(5) == SpriteManager.Instance.GetRankColorFromStar(6));

			Dictionary<string, float> parameters = new Dictionary<string, float> { { "$N", 2.5f }, { "$T", 3 } };
			Assert.Equal("+2.5% for 3 s, then 2.5", DescriptionParser.ParseDescription("+$N% for $T s, then $N", parameters));
		}

		[Fact]
		public void DetailViewShowsThreeSubSkillsBlanksLeftoversAndArmourIcon()
		{
			EquipmentDetailView detail = EquipmentScene.Spawn<EquipmentDetailView>("UI/EquipmentDetailView");
			detail.InitEquipInfo(new EquipmentInfo { ID = 3003, TotalLevel = 40 }, false);
			Assert.Equal(new[] { "Healing +10%", "Damage taken -4%", "Skill points +1" }, new[] { Child<Text>(detail, "Effect1").text, Child<Text>(detail, "Effect2").text, Child<Text>(detail, "Effect3").text });
			Assert.Equal(SpriteManager.ArmorTypeSprite, Child<Image>(detail, "Type").sprite.name);
			Assert.False(Shown(detail, "LockButton"));
			Assert.True(Shown(detail, "Max"));

			detail.InitEquipInfo(new EquipmentInfo { ID = 3001, TotalLevel = 1 }, false);
			Assert.Equal("", Child<Text>(detail, "Effect3").text);
			Assert.Equal(SpriteManager.WeaponTypeSprite, Child<Image>(detail, "Type").sprite.name);
			detail.InitEquipInfo(new EquipmentInfo { ID = 3002, TotalLevel = 1 }, false);
			Assert.Equal(new[] { "No additional effects", "", "" }, new[] { Child<Text>(detail, "Effect1").text, Child<Text>(detail, "Effect2").text, Child<Text>(detail, "Effect3").text });
		}
	}
}

/*
 * Drives the example battle through its public components and checks the numbers they give: hero
 * set-up, hurt, heal and shield, active skills, attack damage, the skill-point meter, team
 * queries, the combo manager's batched team attacks, the monster team's targeting and skill
 * timing, win and loss, and effect lifetimes. Each case starts from a freshly built scene with the
 * four heroes seated and one engine step taken. Time moves only through EngineLoop.Step and Run,
 * so every wait below is in exact simulated seconds. Damage figures are traced beside the cases
 * from attack, target defense, handicaps, combo rate and buffs.
 */
using System;
using System.Collections.Generic;
using GalriVo.Inverse.Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace GalriVo.Inverse.Tests
{
	/// <summary>
	/// The example's battle scene: Aria (648 HP, attack 166), Borin, Cela, Dax; no critical hits
	/// unless a test turns them on. A slime: 1500 HP, defense 10, so Aria's slash deals 156.
	/// </summary>
	public class BattleTests : EngineTest
	{
		/// <summary>
		/// The scene's game-play component, read for Win and Lose.
		/// </summary>
		readonly GamePlayComponent m_GamePlay;
		/// <summary>
		/// Read-only here; Unity's parent also has a setter, which reparents much as SetParent
		/// does.
		/// </summary>
		readonly List<HeroComponent> m_Heroes;
		readonly HeroComponent m_Aria, m_Borin, m_Cela, m_Dax;
		/// <summary>
		/// The plain attack command, issued either straight through TriggerCommand or queued with
		/// the combo manager.
		/// </summary>
		const HeroComponent.TriggerableCommand Attack = HeroComponent.TriggerableCommand.DirectAttack;

		public BattleTests()
		{
			m_GamePlay = BattleScene.Build();
			m_Heroes = BattleScene.SeatTeam();
			// A handicap of 0 zeroes each hero's own critical rate; a CriticalRate buff still
			// applies on top of it, as the crit case shows.
			m_Heroes.ForEach(hero => hero.CriticalRateHandicap = 0.0f);
			m_Aria = m_Heroes[0];
			m_Borin = m_Heroes[1];
			m_Cela = m_Heroes[2];
			m_Dax = m_Heroes[3];
			EngineLoop.Step();
		}

		/// <summary>
		/// Monster 1 is the slime and id 2 the ogre, both placed at the origin.
		/// </summary>
		static MonsterComponent Spawn(int id = 1) => BattleScene.SpawnMonster(id, Vector3.zero);

		/// <summary>
		/// Image on the child at a slash-separated path below the hero; a missing path makes Find
		/// return null, so the GetComponent call throws NullReferenceException.
		/// </summary>
		static Image Image(Component hero, string path) => hero.transform.Find(path).GetComponent<Image>();

		/// <summary>
		/// The hero's skill-point meter, which the active skill needs full when cast through the
		/// meter.
		/// </summary>
		static int Meter(Component hero) => hero.GetComponent<SkillPointPropertyComponent>().Value;

		/// <summary>
		/// Fills a fresh parameter set as the hero would when casting, and returns it together with
		/// whether that roll came out critical; buffs added between two calls show up in the
		/// second.
		/// </summary>
		static Formula.FormulaParameter Caster(CharacterComponent caster, out bool isCritical)
		{
			Formula.FormulaParameter parameter = new Formula.FormulaParameter();
			caster.FillInCasterFormulaParameter(ref parameter, out isCritical);
			return parameter;
		}

		/// <summary>
		/// The newest pop-up number: SetParent appends each new child at the end of the child list,
		/// so the last child of EffectRotation is the latest hurt, heal or shield text.
		/// </summary>
		static Text LastHPText(Component hero)
		{
			Transform group = hero.transform.Find("EffectRotation");
			return group.GetChild(group.childCount - 1).GetComponent<Text>();
		}

		/// <summary>
		/// Name of the clip last set on the audio manager's source, that is, the sound played last.
		/// </summary>
		static string Sound() => GameObject.Find("AudioManager").GetComponent<AudioSource>().clip.name;

		/// <summary>
		/// The monster's state machine with that FSM name, or null when it has none, since
		/// Array.Find gives the default on no match.
		/// </summary>
		static PlayMakerFSM Fsm(Component monster, string name) => Array.Find(monster.GetComponents<PlayMakerFSM>(), fsm => fsm.FsmName == name);

		[Fact]
		public void SetupHeroBuildsTheHeroAndAMemberWithoutHeroEmptiesTheSlot()
		{
			Assert.Equal("Aria", m_Aria.Name);
			Assert.Equal(648, m_Aria.CurrentHP);
			Assert.Equal(648, m_Aria.MaxHP);
			Assert.Equal(0, Meter(m_Aria));
			Assert.Equal("hero_aria", Image(m_Aria, "HeadIcon").sprite.name);
			Assert.Equal("skill_aria", Image(m_Aria, "SkillIcon").sprite.name);
			Assert.Equal(new[] { "Slash", "Slash", "Battle Cry", "Blade Storm" }, Array.ConvertAll(m_Aria.GetCustomSkillArray(), skill => skill.SkillInfo.Name));
			CustomSkillComponent[] skills = m_Cela.GetCustomSkillArray();
			// Cela's fifth skill comes from her robe rather than from her class, and it is marked
			// as an equipment skill.
			Assert.Equal(new[] { "Light", "Light", "Mend", "Smite", "Robe Ward" }, Array.ConvertAll(skills, skill => skill.SkillInfo.Name));
			Assert.Equal(CustomSkillComponent.SkillType.EquipmentSkill, skills[4].SkillTypeObject);
			Assert.Equal(m_Heroes, HeroTeamComponent.Current.GetAllHeroes());
			// Aria leads the team, so she is the only one showing the mark.
			Assert.True(m_Aria.transform.Find("LeaderMark").gameObject.activeSelf);
			Assert.False(m_Borin.transform.Find("LeaderMark").gameObject.activeSelf);

			// The buff is added first to show that emptying the slot also strips the hero's buffs.
			m_Dax.gameObject.AddComponent<CharacterBuffDebuffComponent>().Setup("CriticalRate", 0.5f, 0.0f);
			Assert.False(m_Dax.SetupHero(new TeamInfo.MemberInfo()));
			Assert.True(m_Dax.IsDead);
			Assert.Empty(m_Dax.GetComponents<CharacterBuffDebuffComponent>());
			Assert.DoesNotContain(m_Dax, HeroTeamComponent.Current.GetAllHeroes());

			// Revived: HP full again, the skill points kept.
			m_Borin.OnHurt(2000, false, null);
			// The 2000 hit is more than Borin's 900 HP, so this ResetData revives a dead hero.
			m_Borin.ResetData();
			Assert.Equal(900, m_Borin.CurrentHP);
			Assert.Equal(6, Meter(m_Borin));

			// A member with no class has no skill points, and is revived all the same.
			HeroComponent classless = WheelComponent.Current.AddHeroCell(new TeamInfo.MemberInfo { Info = m_Borin.MemberInfo.Info, HP = 100, IconImageName = "hero_borin", HurtImageName = "hero_borin_hurt", ActiveSkillImageName = "skill_borin" }, false, 4).HeroCellComponent.HeroComponent;
			classless.OnHurt(60, false, null);
			classless.MutualAttack(3);
			classless.ResetData();
			// The result is 100, the HP from the member info, not Borin's 900: the reset restores
			// the member's own maximum.
			Assert.Equal(100, classless.CurrentHP);
		}

		[Fact]
		public void HurtHealAndShieldShowTheChangeAndDeathEndsTheHero()
		{
			// Hero phase on and a combo of 5, so that the hit below breaks a running combo.
			PhaseManager.Instance.ChangePhase(true);
			ComboManager.Instance.AddComboCount(5);
			Image icon = Image(m_Dax, "HeadIcon");
			GameObject lowHP = m_Dax.transform.Find("HPLow").gameObject;

			// Dax has 560 HP: 560 − 400 = 160, still above the 20 % warning line of 112, so HPLow
			// stays off.
			m_Dax.OnHurt(400, false, null);
			Assert.Equal(160, m_Dax.CurrentHP);
			Assert.Equal("-400", LastHPText(m_Dax).text);
			Assert.Equal("1013", Sound());
			Assert.Equal(new Color(0.75f, 0.0f, 0.0f, 0.75f), icon.color);
			Assert.Equal("hero_dax_hurt", icon.sprite.name);
			Assert.Equal(4, Meter(m_Dax));
			// A hit in the hero phase breaks the combo, which is recorded.
			Assert.Equal(0, ComboManager.Instance.CurrentComboCount);
			Assert.Equal(5, LevelSystem.Instance.MaxComboCount);
			Assert.False(lowHP.activeSelf);
			// The red tint and the hurt sprite are gone within one second.
			EngineLoop.Run(1.0f);
			Assert.Equal(Color.white, icon.color);
			Assert.Equal("hero_dax", icon.sprite.name);

			// The warning turns on at 20 % and off only at 30 %.
			m_Dax.OnHurt(50, false, null);
			// 160 − 50 = 110, and 110 / 560 ≈ 19.6 % is under 20 %.
			Assert.True(lowHP.activeSelf);
			// A critical heal is shown with a trailing '!'; 150 / 560 ≈ 26.8 % is still under 30
			// %, so the warning stays on.
			m_Dax.OnHeal(40, true, null);
			Assert.Equal("+40!", LastHPText(m_Dax).text);
			Assert.True(lowHP.activeSelf);
			// Healing is capped at the 560 maximum, well above 30 %, and the lowest share reached,
			// 110 / 560, is kept.
			m_Dax.OnHeal(1000, false, null);
			Assert.Equal(560, m_Dax.CurrentHP);
			Assert.False(lowHP.activeSelf);
			Assert.Equal(110.0f / 560.0f, m_Dax.LowestHPPercentage, 4);

			// If OnShieldUpdated added to the shield, the shield would be 100 and the 70 hit would
			// leave HP at 560. HP ends at 540, so it only shows the +50 set here.
			m_Dax.ShieldHP = 50;
			m_Dax.OnShieldUpdated(50, false, null);
			Assert.Equal("+50", LastHPText(m_Dax).text);
			// The shield takes the first 50 of the 70, so HP drops by 20 to 540.
			m_Dax.OnHurt(70, false, null);
			Assert.Equal(540, m_Dax.CurrentHP);

			// The meter is filled first, so the false from CanTriggerActiveSkill below comes from
			// death, not from an empty meter.
			m_Dax.MutualAttack(10);
			m_Dax.OnHurt(1000, false, null);
			Assert.True(m_Dax.IsDead);
			Assert.Equal("1016", Sound());
			Assert.Equal(1, AnalyticsManager.Instance.Counters["HeroDead Dax"]);
			Assert.False(m_Dax.CanTriggerActiveSkill(true));
			// Once the hurt display has run out, a dead hero's icon turns gray and keeps the hurt
			// sprite.
			EngineLoop.Run(1.0f);
			Assert.Equal(Color.gray, icon.color);
			Assert.Equal("hero_dax_hurt", icon.sprite.name);
		}

		[Fact]
		public void ActiveSkillNeedsAFullMeterAndFallsBackWhenItsConditionFails()
		{
			MonsterComponent slime = Spawn();
			int handled = 0;
			m_Aria.TriggerActiveSkillHandler += hero => ++handled;
			Transform effectList = GameObject.Find("ActiveSkillEffectList").transform;

			// With true the meter is required, and Aria's is empty, so nothing is cast. With false
			// it is not checked: the skill deals 405 at once, but no skill effect is placed under
			// the effect list.
			m_Aria.TriggerActiveSkill(true);
			Assert.Equal(1500, slime.CurrentHP);
			m_Aria.TriggerActiveSkill(false);
			Assert.Equal(1500 - 405, slime.CurrentHP);
			Assert.Equal(0, effectList.childCount);

			// Seven points fill Aria's meter. A ban blocks even a full meter; once it is lifted,
			// the full-meter cast goes through and empties the meter.
			m_Aria.MutualAttack(7);
			m_Aria.ActiveSkillBanned = true;
			Assert.False(m_Aria.CanTriggerActiveSkill(true));
			m_Aria.ActiveSkillBanned = false;
			m_Aria.TriggerActiveSkill(true);
			Assert.Equal(1500 - 810, slime.CurrentHP);
			Assert.Equal(0, Meter(m_Aria));
			// Both casts count, including the one without the meter: the counter, the handler and
			// analytics each read 2.
			Assert.Equal(2, m_Aria.ActiveSkillCounter);
			Assert.Equal(2, handled);
			Assert.Equal(2, AnalyticsManager.Instance.Counters["HeroUseSkill Aria"]);
			// The full-meter cast placed a skill effect under the effect list, showing the hero's
			// skill sprite.
			HeroSkillEffectComponent effect = effectList.GetComponentInChildren<HeroSkillEffectComponent>();
			Assert.Equal("skill_aria", Image(effect, "HeroImage").sprite.name);

			// Nobody is hurt: Mend cannot trigger, Smite (60 x 2 - 10) is cast.
			m_Cela.TriggerActiveSkill(false);
			Assert.Equal(1500 - 810 - 110, slime.CurrentHP);
			// Mend: Cela's ability point (70 + 35 robe) x 4 x 1.1.
			m_Borin.OnHurt(600, false, null);
			m_Cela.TriggerActiveSkill(false);
			// 900 − 600 = 300, healed by 105 × 4 × 1.1 = 462 to 762, which is still under 900.
			Assert.Equal(300 + 462, m_Borin.CurrentHP);
			// The count is 2 because the Smite fallback counted as Cela's first cast.
			Assert.Equal(2, m_Cela.ActiveSkillCounter);

			// With the player setting on, the indicator is added under the current target, the
			// slime, and removed again on false.
			PlayerSystem.Instance.IsShowHeroIndicator = true;
			m_Aria.ShowActiveSkillIndicator(true);
			Assert.NotNull(slime.transform.Find("SkillIndicator"));
			m_Aria.ShowActiveSkillIndicator(false);
			Assert.Null(slime.transform.Find("SkillIndicator"));
		}

		[Fact]
		public void AttacksHitTheTargetFillTheMeterAndCritByRateHandicapAndBuffs()
		{
			MonsterComponent slime = Spawn();
			m_Aria.TriggerCommand(Attack);
			// 1500 − 156 = 1344, the base for the arrows below.
			Assert.Equal(1500 - 156, slime.CurrentHP);
			Assert.NotNull(m_Aria.transform.Find("EffectRotation/BlueSector"));
			Assert.Equal(1, Meter(m_Aria));

			// Dax's arrow: 90 x 0.9 - 10 = 71, three times 0.3 s apart.
			m_Dax.TriggerConditionalAttack(3, true, 0.0f);
			Assert.Equal(1344 - 71, slime.CurrentHP);
			EngineLoop.Run(0.35f);
			Assert.Equal(1344 - 142, slime.CurrentHP);
			EngineLoop.Run(0.35f);
			Assert.Equal(1344 - 213, slime.CurrentHP);
			Assert.Equal(3, Meter(m_Dax));

			m_Borin.MutualAttack(3);
			Assert.Equal(2, Meter(m_Borin));

			// Combo 5 raises hero damage by 1.2; a handicapped attack of 1 still deals 1.
			ComboManager.Instance.AddComboCount(5);
			// (166 − 10) × 1.2 = 187.2, dealt as 187, so the combo rate scales damage after
			// defense (before it would give 166 × 1.2 − 10 ≈ 189): 1131 − 187 = 944.
			m_Aria.TriggerCommand(Attack);
			Assert.Equal(1131 - 187, slime.CurrentHP);

			bool isCritical;
			// With the handicap at 0 the roll is not critical, and the damage times read 1.0.
			Assert.Equal(1.0f, Caster(m_Cela, out isCritical).CasterCurrentCriticalDamageTimes);
			Assert.False(isCritical);
			// A CriticalRate buff of 1.0 makes the roll critical even with the handicap at 0, so
			// buffs are added outside the handicap's scaling; the damage-times buff adds 0.5,
			// giving 2.0.
			m_Cela.gameObject.AddComponent<CharacterBuffDebuffComponent>().Setup("CriticalRate", 1.0f, 0.0f);
			m_Cela.gameObject.AddComponent<CharacterBuffDebuffComponent>().Setup("CriticalDamageTimes", 0.5f, 0.0f);
			Assert.Equal(2.0f, Caster(m_Cela, out isCritical).CasterCurrentCriticalDamageTimes);
			Assert.True(isCritical);

			// Borin's rate 0.05 x 20 always crits, his damage times 1.5 x 0.5.
			int criticals = 0;
			m_Borin.NormalAttackCriticalHandler += hero => ++criticals;
			m_Borin.CriticalRateHandicap = 20.0f;
			m_Borin.CriticalDamageTimesHandicap = 0.5f;
			m_Borin.AttackHandicap = 0.01f;
			m_Borin.TriggerCommand(Attack);
			Assert.Equal(944 - 1, slime.CurrentHP);
			// The critical-hit event fires once for the one critical attack.
			Assert.Equal(1, criticals);
			Assert.Equal(0.75f, Caster(m_Borin, out isCritical).CasterCurrentCriticalDamageTimes);
		}

		[Fact]
		public void HeroStatsAddEquipmentHandicapsAndBuffsAndKeepTheirFirstRead()
		{
			bool isCritical;
			m_Aria.AttackHandicap = 0.5f;
			Formula.FormulaParameter parameter = Caster(m_Aria, out isCritical);
			// (110 + 56) × 0.5 = 83: base plus equipment, then the handicap; the ability point is
			// 30 + 14 in the same way.
			Assert.Equal((110 + 56) * 0.5f, parameter.CasterAttack);
			Assert.Equal(30 + 14, parameter.CasterAbilityPoint);
			m_Aria.FillInTargetFormulaParameter(ref parameter);
			Assert.Equal(20.0f, parameter.TargetDefense);
			m_Aria.AttackHandicap = 1.0f;
			// The handicap is back to 1, yet attack still reads 83: the stat keeps the value of
			// its first read.
			Assert.Equal(83.0f, Caster(m_Aria, out isCritical).CasterAttack);

			m_Aria.gameObject.AddComponent<CharacterBuffDebuffComponent>().Setup("AbilityPoint", 10.0f, 2.0f);
			// A +10 buff lasting 2 s: 44 + 10 = 54.
			Assert.Equal(54.0f, Caster(m_Aria, out isCritical).CasterAbilityPoint);
			CharacterBuffDebuffComponent debuff = m_Aria.gameObject.AddComponent<CharacterBuffDebuffComponent>();
			debuff.Setup("AbilityPoint", -100.0f, 0.0f);
			// A −100 debuff would take 54 below zero; the ability point is held at 1 instead.
			Assert.Equal(1.0f, Caster(m_Aria, out isCritical).CasterAbilityPoint);
			// Removing the debuff by hand restores 54; the timed buff then runs out after its 2 s,
			// back to 44.
			debuff.Remove();
			Assert.Equal(54.0f, Caster(m_Aria, out isCritical).CasterAbilityPoint);
			EngineLoop.Run(2.1f);
			Assert.Equal(44.0f, Caster(m_Aria, out isCritical).CasterAbilityPoint);

			// Cela's robe: 60 HP, 12 defense, 1 skill point, 10 % healing, 4 % damage down.
			Assert.Equal(580, m_Cela.MaxHP);
			m_Cela.MutualAttack(100);
			// 100 points fill the meter only up to its cap, 5 plus the robe's 1.
			Assert.Equal(5 + 1, Meter(m_Cela));
			parameter = Caster(m_Cela, out isCritical);
			m_Cela.FillInTargetFormulaParameter(ref parameter);
			// Healing is 1 + 10 % = 1.1; the defense of 27 is her own 15 plus the robe's 12.
			Assert.Equal(new[] { 1.1f, 27.0f, 0.04f }, new[] { parameter.CasterHealingTimes, parameter.TargetDefense, parameter.TargetDamageDownRatio });

			m_Aria.ApplyHeroIcons("icon_x", "hurt_x");
			m_Aria.ApplyHeroIcons(null, string.Empty);
			// A null or empty name leaves the current icon as it was, so icon_x stays.
			Assert.Equal("icon_x", Image(m_Aria, "HeadIcon").sprite.name);
			Assert.Equal("icon_x", m_Aria.HeroIconSprite.name);

			List<int> values;
			m_Aria.ParseIntListString("3,,7", out values);
			// The empty entry between the commas is skipped, while a part that is not a number
			// throws FormatException.
			Assert.Equal(new[] { 3, 7 }, values);
			Assert.Throws<FormatException>(() => m_Aria.ParseIntListString("x", out values));
		}

		[Fact]
		public void HeroTeamCountsFindsTargetsCastsAndClonesThroughTheWheel()
		{
			HeroTeamComponent team = HeroTeamComponent.Current;
			MonsterComponent first = Spawn(), second = Spawn();
			// Dax's 560 HP can't take 1000, so he dies; Borin drops to 450 of his 900.
			m_Dax.OnHurt(1000, false, null);
			m_Borin.OnHurt(450, false, null);

			Assert.Equal(3, team.GetAlivedHeroes(false).Count);
			Assert.Equal(new[] { m_Dax }, team.GetDeadHeroes());
			Assert.Equal(1, team.DeadHeroCount);
			// 648 + 450 + 580 = 1678 living HP, over the whole team's 648 + 900 + 580 + 560 = 2688
			// with dead Dax included.
			Assert.Equal(648 + 450 + 580, team.CurrentHP);
			Assert.Equal((648 + 450 + 580) / 2688.0f, team.CurrentHPRatio, 4);
			Assert.False(team.IsTeamHPFull);
			// Borin sits at exactly 450 / 900 = 0.5 and still counts, so the ratio check includes
			// equality; Dax, at 0, does not.
			Assert.Equal(3, team.GetHeroCountByAboveHPRatio(0.5f));
			int attack, defense, heal, support;
			team.GetHeroClassTypeCount(out attack, out defense, out heal, out support);
			Assert.Equal(new[] { 1, 1, 1, 1 }, new[] { attack, defense, heal, support });
			Assert.Same(m_Aria, team.LeaderHeroComponent);
			Assert.Equal("Borin", team.GetMemberInfoByMemberIndex(1).Info.Name);
			Assert.Same(m_Cela, team.GetHeroComponentBySlotIndex(2));

			// A living monster until one is set; a set one is kept even dead.
			second.CurrentHP = 0;
			Assert.Same(first, team.GetCurrentTarget());
			team.SetCurrentTarget(second);
			Assert.Same(second, team.GetCurrentTarget());

			// While the skill-phase flag is set, a plain attack deals nothing, so first keeps
			// 1500.
			team.SetAllHeroCurrentSkillPhaseFlag(true);
			team.SetCurrentTarget(first);
			m_Aria.TriggerCommand(Attack);
			Assert.Equal(1500, first.CurrentHP);
			team.SetAllHeroCurrentSkillPhaseFlag(false);

			// ResetData revives every hero and refills their HP.
			team.ResetData();
			Assert.Equal(900, m_Borin.CurrentHP);
			Assert.False(m_Dax.IsDead);

			// Late set-up skills keep the team of that time: a later clone gets no leader buff.
			team.LateSetupSkill();
			HandleHeroCellRotateComponent cell = team.CloneTeamMember(m_Aria, 5);
			HeroComponent clone = cell.HeroCellComponent.HeroComponent;
			team.CastLeaderSkill();
			team.CastEquipmentSkillList();
			// Borin's 63 shield and 70 ability point come from the leader and equipment skills
			// just cast.
			Assert.Equal(63, m_Borin.ShieldHP);
			Assert.Equal(70.0f, Caster(m_Borin, out bool isCritical).CasterAbilityPoint);
			Assert.Empty(clone.GetComponents<CharacterBuffDebuffComponent>());
			Assert.True(clone.IsClone);
			Assert.Equal("Aria", clone.Name);
			Assert.Same(clone, team.GetHeroComponentBySlotIndex(5));
			// The clone's cell is the fifth one made, cell index 4, though the clone sits in slot
			// 5: cells and slots are numbered separately.
			Assert.Same(cell.HeroCellComponent, team.GetHeroCellComponentByCellIndex(4));
			Assert.Equal(4, team.GetAlivedHeroes(false).Count);
			// With true, clones are counted too.
			Assert.Equal(5, team.GetAlivedHeroes(true).Count);

			team.RemoveTeamMember(cell);
			Assert.Null(team.GetHeroComponentBySlotIndex(5));
			Assert.False(cell.IsInUsed);
			Assert.DoesNotContain(clone, team.GetAllHeroes());
		}

		[Fact]
		public void CommandsWithinTheThresholdFireTogetherAsATeamAttack()
		{
			MonsterComponent slime = Spawn();
			ComboManager combo = ComboManager.Instance;
			List<CharacterComponent> fired = null;
			// Records the heroes of the last batch the combo manager fires.
			ComboManager.HeroTriggerNormalAttackHandler += heroes => fired = new List<CharacterComponent>(heroes);

			// Aria's command comes at 0 s and Borin's 0.3 s later. Both fall within one batch, so
			// nothing is dealt yet.
			combo.AddTriggerCommand(m_Aria, Attack);
			EngineLoop.Run(0.3f);
			combo.AddTriggerCommand(m_Borin, Attack);
			// These are the combo numbers each queued command will add: Aria's hit is 1, Borin's
			// the next two, 2 and 3. A hero with no queued command gives an empty string.
			Assert.Equal("1", combo.GetComboListString(m_Aria.gameObject));
			Assert.Equal("2,3", combo.GetComboListString(m_Borin.gameObject));
			Assert.Equal(string.Empty, combo.GetComboListString(m_Cela.gameObject));
			Assert.Equal(1500, slime.CurrentHP);

			EngineLoop.Run(0.3f);
			// 0.6 s after Aria's command the batch fires: Aria's 156 plus Borin's 46, in the order
			// queued, and the combo reaches 3.
			Assert.Equal(1500 - 156 - 46, slime.CurrentHP);
			Assert.Equal(new CharacterComponent[] { m_Aria, m_Borin }, fired);
			Assert.Equal(2, Meter(m_Aria));
			Assert.Equal(2, Meter(m_Borin));
			Assert.Equal(3, combo.CurrentComboCount);
			Assert.Equal(1, AnalyticsManager.Instance.Counters["MutualAttack1"]);
			Assert.NotNull(GameObject.Find("Wheel").transform.Find("TeamAttack2"));
			Assert.NotNull(m_Borin.transform.Find("EffectRotation/TeamAttackHit2"));

			combo.ShowComboUI();
			GameObject comboUI = combo.ComboComponentObject.gameObject;
			Assert.True(comboUI.activeSelf);
			Assert.Equal("3", comboUI.transform.Find("Text").GetComponent<Text>().text);
			// A reset with true shows a break display carrying the lost count, hides the combo UI
			// and records 3 as the best combo.
			combo.ResetCombo(true);
			ComboBreakComponent comboBreak = UnityEngine.Object.FindObjectOfType<ComboBreakComponent>();
			Assert.Equal("3", comboBreak.transform.Find("Text").GetComponent<Text>().text);
			Assert.False(comboUI.activeSelf);
			Assert.Equal(0, combo.CurrentComboCount);
			Assert.Equal(3, LevelSystem.Instance.MaxComboCount);

			// Attack rate by combo count: 1.0 at 4 and 1.2 at 5. A count far past the table still
			// gets an effect name.
			Assert.Equal(1.0f, combo.GetAttackRate(4));
			Assert.Equal(1.2f, combo.GetComboData(5).AtkRate);
			Assert.Equal("Combo3", combo.GetComboEffectName(100000));

			// A command whose hero is gone is skipped, and the next batch still fires.
			combo.AddTriggerCommand(m_Cela, Attack);
			// A null hero: this command is skipped when the batch fires.
			combo.AddTriggerCommand(null, Attack);
			EngineLoop.Run(0.6f);
			Assert.NotNull(m_Cela.transform.Find("EffectRotation/TeamAttackHit2"));
			combo.AddTriggerCommand(m_Aria, Attack);
			EngineLoop.Run(0.6f);
			// The count restarted from 0 at the reset; Cela's batch and Aria's single hit take it
			// to 4.
			Assert.Equal(3 + 1, combo.CurrentComboCount);
		}

		[Fact]
		public void MonsterTeamTracksTargetsKillsActivityAndSkills()
		{
			MonsterTeamComponent team = MonsterTeamComponent.Current;
			MonsterComponent a = Spawn(), b = Spawn(), ogre = Spawn(2);
			// Slime, slime, ogre, at list indexes 0, 1 and 2.
			Assert.Equal(3, team.MonsterCount());
			team.IsAllMonsterSetup = true;
			// Once all are set up they may enter, and entering takes under 0.6 s.
			Assert.True(team.IsAllMonsterReadyForEnter);
			EngineLoop.Run(0.6f);
			Assert.True(team.IsAllMonsterEnteredScene);

			// Targeting a monster also sets the heroes' target and shows its mark; untargeting a
			// different monster changes nothing.
			team.SetTarget(b);
			Assert.Same(b, HeroTeamComponent.Current.GetCurrentTarget());
			Assert.True(b.transform.Find("TargetMark").gameObject.activeSelf);
			team.UnTarget(a.gameObject);
			Assert.Same(b, HeroTeamComponent.Current.GetCurrentTarget());
			// Killed, the target is recorded once and untargeted.
			b.OnHurt(5000, false, null);
			b.TriggerHurt();
			// The killed list holds list indexes, and b is at 1.
			Assert.Equal(new[] { 1 }, team.MonsterKilledList);
			Assert.False(b.transform.Find("TargetMark").gameObject.activeSelf);
			Assert.NotSame(b, HeroTeamComponent.Current.GetCurrentTarget());
			Assert.Equal(2, team.GetAlivedMonsterCount());
			Assert.Equal(1, team.GetDeadMonsterCount());
			// A dead monster gets no mark, and with targeting turned off, a living one gets none
			// either.
			team.SetTarget(b);
			Assert.False(b.transform.Find("TargetMark").gameObject.activeSelf);
			GamePlaySettings.Instance.IsTargetEnabled = false;
			team.SetTarget(a);
			Assert.False(a.transform.Find("TargetMark").gameObject.activeSelf);

			ogre.gameObject.SetActive(false);
			// Inactive monsters are counted separately; asking for 5 returns only the one there
			// is.
			Assert.Equal(2, team.GetActiveMonsterCount());
			Assert.Equal(1, team.GetInactiveMonsterCount());
			Assert.Equal(new[] { ogre }, team.GetInactiveMonstersByCount(5));
			ogre.gameObject.SetActive(true);

			// The slime casts every 2 s, the ogre every 2.5 s (Club, Quake, Roar); an interrupt drops
			// the charge.
			GamePlaySettings.Instance.IsGameStarted = true;
			EngineLoop.Run(1.5f);
			int heroHP = HeroTeamComponent.Current.CurrentHP;
			// Stopping marks each of the ogre's skills as switching phase and sends Interrupt to
			// the slime's animation FSM. With the charges dropped, 4 s pass without harm to the
			// heroes.
			team.StopAllMonsterCurrentSkill();
			Assert.True(Array.TrueForAll(ogre.GetCustomSkillArray(), skill => skill.PhaseSwitching));
			Assert.Equal(new[] { "Interrupt" }, Fsm(a, "PlayAnimation").ReceivedEvents);
			EngineLoop.Run(4.0f);
			Assert.Equal(heroHP, HeroTeamComponent.Current.CurrentHP);
			// Slime a, which is alive, is told to get its next skill, and dead b is not. The first
			// damage lands between 1.0 and 2.6 s later.
			team.AllMonsterGetNextSkill();
			Assert.False(ogre.GetCustomSkillArray()[0].PhaseSwitching);
			Assert.True(Fsm(a, "Monster").FsmVariables.GetFsmBool("IsGetNextSkill").Value);
			Assert.False(Fsm(b, "Monster").FsmVariables.GetFsmBool("IsGetNextSkill").Value);
			EngineLoop.Run(1.0f);
			Assert.Equal(heroHP, HeroTeamComponent.Current.CurrentHP);
			EngineLoop.Run(1.6f);
			Assert.True(HeroTeamComponent.Current.CurrentHP < heroHP);
			// Reset pools start again from their first skill: the ogre's Club, not Quake.
			team.StopAllMonsterCurrentSkill();
			// With the pools reset, the ogre's cast within 2.6 s is Club, so no Quake object
			// appears.
			team.AllMonsterGetNextSkill(true);
			EngineLoop.Run(2.6f);
			Assert.Null(GameObject.Find("Quake"));

			// Sets the max HP of the monster at list index 0, slime a.
			team.ModifyMonsterHP(0, 50);
			Assert.Equal(50, a.MaxHP);
			// Killing them all adds the living ones in list order after b, giving [1, 0, 2];
			// leaving the scene then takes under 0.6 s.
			team.KillAllMonsters();
			Assert.Equal(new[] { 1, 0, 2 }, team.MonsterKilledList);
			Assert.False(team.IsAllMonsterExitedScene);
			EngineLoop.Run(0.6f);
			Assert.True(team.IsAllMonsterExitedScene);
		}

		[Fact]
		public void TheBattleIsWonWithNoMonsterAliveAndLostWithNoHeroOrNoTime()
		{
			Spawn();
			Assert.False(m_GamePlay.Win);
			Assert.False(m_GamePlay.Lose);
			MonsterTeamComponent.Current.KillAllMonsters();
			// No monster is alive, so the battle is won.
			Assert.True(m_GamePlay.Win);

			// 5000 exceeds each hero's HP, so no hero is alive and the battle is lost, until
			// ResetData revives them.
			m_Heroes.ForEach(hero => hero.OnHurt(5000, false, null));
			Assert.True(m_GamePlay.Lose);
			HeroTeamComponent.Current.ResetData();
			Assert.False(m_GamePlay.Lose);

			// Starts the level's timer with this scene's level; with the game started, time runs
			// out after 299 s and by 301 s.
			LevelControlComponent.Instance.InitLevelData(GameObject.Find("Level").GetComponent<LevelComponent>());
			GamePlaySettings.Instance.IsGameStarted = true;
			EngineLoop.Run(299.0f, 1.0f);
			Assert.False(m_GamePlay.Lose);
			EngineLoop.Run(2.0f, 1.0f);
			Assert.True(m_GamePlay.Lose);
		}

		[Fact]
		public void SkillPointsGainOnlyWhileRunningAndShowWhenFull()
		{
			Spawn();
			GameObject full = m_Aria.transform.Find("SkillFull").gameObject;
			// Being hurt adds a point here, while MutualAttack does not.
			m_Aria.OnHurt(1, false, null);
			Assert.Equal(1, Meter(m_Aria));
			m_Aria.MutualAttack(1);
			Assert.Equal(1, Meter(m_Aria));
			// During wave set-up no points are added either; after ResumeHeroATB they count, and 6
			// fills the meter and shows SkillFull.
			GamePlaySettings.Instance.IsSetupWave = true;
			m_Aria.MutualAttack(4);
			Assert.Equal(1, Meter(m_Aria));
			GamePlaySettings.Instance.ResumeHeroATB();
			m_Aria.MutualAttack(6);
			Assert.Equal(6, Meter(m_Aria));
			Assert.True(full.activeSelf);
			// Casting empties the meter, hides SkillFull and shrinks the bar to 0.
			m_Aria.TriggerActiveSkill(true);
			Assert.False(full.activeSelf);
			Assert.Equal(0.0f, m_Aria.transform.Find("SkillPoint/Bar").localScale.x);
		}

		[Fact]
		public void EffectsAreSpawnedByNameAndDestroyedAfterTheirLifeTime()
		{
			BattleEffectManager effects = BattleEffectManager.Instance;
			// The effect is parented to Aria and keeps Vector3.one as its local position.
			GameObject hit = effects.SpawnAutoRecycledEffect("Hit", Vector3.one, true, m_Aria.transform);
			Assert.Equal(Vector3.one, hit.transform.localPosition);
			EngineLoop.Run(1.1f);
			// The effect is destroyed within 1.1 s, and the engine's == reports a destroyed object
			// as equal to null.
			Assert.True(hit == null);
		}
	}
}

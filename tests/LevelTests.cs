/*
 * Builds level 1 of the example battle and steps the engine through it: BuildGame and its
 * failures, the waves and their monsters, the level's info and time limit, the hero phase's random
 * sectors on free slots, and the wheel's seating, cloning and drag input. The random seed is fixed
 * before the scene is built, so the same sectors are picked on every run, and time passes only
 * through EngineLoop.Step and Run. Pointer input is given by setting Input.mousePosition and
 * sending mouse messages to a cell, with engine steps between moves.
 */
using System.Collections.Generic;
using GalriVo.Inverse.Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace GalriVo.Inverse.Tests
{
	/// <summary>
	/// The battle scene as the example builds it, level 1 chosen: the team seated by the wheel in
	/// slots 0 to 3 (Aria, Borin, Cela, Dax), the other six slots free, every sector hidden. Level
	/// 1 has two slimes, then the ogre as its boss wave.
	/// </summary>
	public class LevelTests : EngineTest
	{
		readonly GamePlayComponent m_GamePlay;
		readonly List<HeroComponent> m_Heroes;
		/// <summary>
		/// LevelComponent.Current, the level the builder fills; the builder sits on the same
		/// object.
		/// </summary>
		readonly LevelComponent m_Level;
		readonly GameBuilderComponent m_Builder;
		readonly WheelComponent m_Wheel;

		public LevelTests()
		{
			// A fixed seed, so the sector slots picked at random repeat from run to run.
			UnityEngine.Random.InitState(3);
			m_GamePlay = BattleScene.Build();
			m_Heroes = BattleScene.SeatTeam();
			m_Level = LevelComponent.Current;
			m_Builder = m_Level.GetComponent<GameBuilderComponent>();
			m_Wheel = WheelComponent.Current;
			LevelSystem.Instance.LevelID = 1;
			// Past the double click time, so the first tap is a single one.
			EngineLoop.Run(0.5f);
		}

		static GamePlaySettings Settings
		{
			get { return GamePlaySettings.Instance; }
		}

		/// <summary>
		/// Indexes of the wheel's shown sectors, in slot order.
		/// </summary>
		List<int> ShownSectors()
		{
			List<int> shown = new List<int>();
			for (int i = 0; i < m_Wheel.Sectors.Length; ++i)
			{
				if (m_Wheel.Sectors[i].IsShown)
				{
					shown.Add(i);
				}
			}
			return shown;
		}

		static List<string> MonsterNames()
		{
			return MonsterTeamComponent.Current.MonsterList.ConvertAll(monster => monster.name);
		}

		/// <summary>
		/// The world point at the given angle on the wheel: (2, 0, 0) turned round the z axis. Ten
		/// slots sit 36° apart, so slot 3 is at 108°.
		/// </summary>
		static Vector3 WheelPoint(float angle)
		{
			return Quaternion.AngleAxis(angle, Vector3.forward) * new Vector3(2.0f, 0.0f, 0.0f);
		}

		/// <summary>
		/// Sends the named mouse message to the cell's game object, as a click would.
		/// </summary>
		static void Press(Component cell, string message)
		{
			Input.SendMouseEvent(cell.gameObject, message);
		}

		[Fact]
		public void BuildGameSetsUpTheLevelAndCallsTheListenersOnce()
		{
			int calls = 0;
			GameBuilderComponent.OnAfterGameBuiltDelegator += () => calls++;
			// A started game and an analytics count set before the build; BuildGame clears both.
			Settings.IsGameStarted = true;
			AnalyticsManager.Instance.OnHeroDead("Aria");

			Assert.True(m_Builder.BuildGame(1));

			Assert.True(m_Builder.HasGameBuilt);
			Assert.False(Settings.IsGameStarted);
			Assert.True(Settings.IsWaitPlayerFirstInput);
			Assert.Equal(new Dictionary<string, int> { { "EnterLevel", 1 } }, AnalyticsManager.Instance.Counters);
			Assert.Equal("Forest Path", m_Level.Name);
			Assert.Equal(0, m_Level.CurrentWaveIndex);
			Assert.Equal("BG_Forest", GameObject.Find("Background").GetComponent<Image>().sprite.name);
			Transform leaves = GameObject.Find("SceneEffectBack").transform.GetChild(0);
			Transform fog = GameObject.Find("SceneEffectFront").transform.GetChild(0);
			Assert.Equal("FallingLeaves", leaves.name);
			Assert.Equal("Buttom", leaves.GetComponent<SortingLayerComponent>().LayerName);
			Assert.Equal("Fog", fog.name);
			Assert.Equal("Top", fog.GetComponent<SortingLayerComponent>().LayerName);
			Assert.Equal(1, calls);

			// A second build of the same level succeeds again, yet the listener count stays 1.
			Assert.True(m_Builder.BuildGame(1));
			Assert.Equal(1, calls);
		}

		[Fact]
		public void BuildGameWithoutTheLevelOrItsComponentLogsAndFails()
		{
			List<string> log = new List<string>();
			// Collects every log line while both failing builds run.
			Debug.OnLog += log.Add;
			LevelSystem.Instance.LevelID = 99;
			bool withoutLevel = m_Builder.BuildGame(99);
			LevelSystem.Instance.LevelID = 1;
			// The level exists, but there is no component to put it in.
			m_Builder.LevelComponent = null;
			bool withoutComponent = m_Builder.BuildGame(1);
			Debug.OnLog -= log.Add;

			Assert.False(withoutLevel);
			Assert.False(withoutComponent);
			Assert.False(m_Builder.HasGameBuilt);
			// The first error names the missing level with an empty level info, and each failing
			// build logs one such line.
			Assert.Equal("Error: BuildGame error! level_info: , level id: 99", log.Find(line => line.StartsWith("Error")));
			Assert.Equal(2, log.FindAll(line => line.StartsWith("Error: BuildGame error!")).Count);
			// The entry is counted even so.
			Assert.Equal(1, AnalyticsManager.Instance.Counters["EnterLevel"]);
			Assert.Equal(string.Empty, m_Level.Name);
		}

		[Fact]
		public void WavesSpawnTheirMonstersInTurnAndOnlyTheFirstCastsTheTeamSkills()
		{
			m_Builder.BuildGame(1);
			// Wave 0 holds monster 1 twice and wave 1 holds monster 2 once; there is no wave 2.
			Assert.Equal(new List<int> { 1, 1 }, m_Level.GetMonsterIDListByWaveIndex(0));
			Assert.Equal(new List<int> { 2 }, m_Level.GetMonsterIDListByWaveIndex(1));
			Assert.Null(m_Level.GetMonsterIDListByWaveIndex(2));
			// This condition is set before the wave to show that SetupWave clears it.
			SkillBoolConditionManager.SetCondition("Revived", true);

			// Setting up moves the index past the wave just spawned, to 1.
			Assert.True(m_Level.SetupWave());
			Assert.Equal(new List<string> { "Slime", "Slime" }, MonsterNames());
			Assert.True(MonsterTeamComponent.Current.IsAllMonsterSetup);
			Assert.False(SkillBoolConditionManager.GetCondition("Revived"));
			Assert.Equal(1, m_Level.CurrentWaveIndex);
			Assert.False(m_Level.IsBossWave);
			Assert.False(m_Level.IsEnd());
			m_Level.WaveReady();
			// Still waiting for the first tap; the leader's buff is on every hero.
			Assert.True(Settings.IsSetupWave);
			Assert.True(m_Heroes.TrueForAll(hero => hero.GetComponents<CharacterBuffDebuffComponent>().Length == 1));

			List<MonsterComponent> slimes = new List<MonsterComponent>(MonsterTeamComponent.Current.MonsterList);
			// With the first tap taken as given, the second wave's WaveReady ends the set-up
			// state.
			Settings.IsWaitPlayerFirstInput = false;
			Assert.True(m_Level.SetupWave());
			// The slimes are gone after one step, so the engine's == reports them as null.
			EngineLoop.Step();
			Assert.Equal(new List<string> { "Ogre" }, MonsterNames());
			Assert.True(slimes.TrueForAll(slime => slime == null));
			Assert.True(m_Level.IsBossWave);
			Assert.True(m_Level.HasDropAnimationInCurrentWave);
			Assert.True(m_Level.IsEnd());
			m_Level.WaveReady();
			Assert.False(Settings.IsSetupWave);
			// Still one buff each: the team skills were cast with the first wave only.
			Assert.True(m_Heroes.TrueForAll(hero => hero.GetComponents<CharacterBuffDebuffComponent>().Length == 1));

			// Past the last wave nothing is set up, and the index still moves on.
			Assert.False(m_Level.SetupWave());
			Assert.Equal(3, m_Level.CurrentWaveIndex);
			Assert.Equal(new List<string> { "Ogre" }, MonsterNames());

			// A wave object assigned before Awake sets up the waves as well.
			GameObject assigned = new GameObject("AssignedLevel");
			// Kept inactive, so Awake waits until the object is turned on, after CurrentWave has
			// been set.
			assigned.SetActive(false);
			LevelComponent level = assigned.AddComponent<LevelComponent>();
			level.CurrentWave = new GameObject("AssignedWave");
			assigned.SetActive(true);
			level.SetupLevel(LevelSystem.Instance.CurrentLevel);
			Assert.True(level.SetupWave());
			// The two slimes of wave 0 are placed under the assigned wave object.
			Assert.Equal(2, level.CurrentWave.transform.childCount);
		}

		[Fact]
		public void LevelReadsItsInfoThroughAndStartsAtItsStartWave()
		{
			m_Builder.BuildGame(1);
			Assert.False(m_Level.IsMapBoss);
			Assert.Equal(180.0f, m_Level.LevelDuration);
			Assert.Equal(4.0f, m_Level.HeroPhaseDecreaseAmount);
			Assert.Equal(6.0f, m_Level.EnemyPhaseDecreaseAmount);

			// Level 2 is a map boss and starts at wave index 1, the ogre's wave.
			LevelSystem.Instance.LevelID = 2;
			m_Builder.BuildGame(2);
			Assert.True(m_Level.IsMapBoss);
			Assert.Equal(1, m_Level.CurrentWaveIndex);
			m_Level.SetupWave();
			Assert.Equal(new List<string> { "Ogre" }, MonsterNames());

			// The spine resource table behind the monsters' preload.
			Assert.Equal("Spine/ogre", ContentManager.Instance.GetSpineResourceName(ContentManager.Instance.GetIDFromSpineName("ogre")));
			Assert.True(ContentManager.Instance.IsResourceExists("Spine/ogre"));
			// An unknown spine name gives id 0, and id 0 gives no resource name.
			Assert.Equal(0, ContentManager.Instance.GetIDFromSpineName("ghost"));
			Assert.Null(ContentManager.Instance.GetSpineResourceName(0));
			Assert.False(ContentManager.Instance.IsResourceExists("Spine/ghost"));
		}

		[Fact]
		public void LevelTimerRunsOutOnlyWhileTheGameIsStartedAndNotPaused()
		{
			m_Builder.BuildGame(1);
			// The game is not started, so 200 s pass without the time running out.
			EngineLoop.Run(200.0f, 1.0f);
			Assert.False(LevelControlComponent.Instance.IsTimeUp);

			Settings.IsGameStarted = true;
			Settings.IsGamePaused = true;
			// While paused the timer stands still as well.
			EngineLoop.Run(200.0f, 1.0f);
			Assert.False(LevelControlComponent.Instance.IsTimeUp);

			Settings.IsGamePaused = false;
			// After 179 s of running time the level is not yet lost; the next second reaches level
			// 1's 180 s, and time up counts as a loss.
			EngineLoop.Run(179.0f, 1.0f);
			Assert.False(m_GamePlay.Lose);
			EngineLoop.Run(1.0f, 1.0f);
			Assert.True(LevelControlComponent.Instance.IsTimeUp);
			Assert.True(m_GamePlay.Lose);

			// A new build starts the timer again.
			m_Builder.BuildGame(1);
			Assert.False(LevelControlComponent.Instance.IsTimeUp);
		}

		[Fact]
		public void HeroPhaseSpawnsFiveSectorsOnFreeSlotsAndADelayedSpawnWaitsLessTheReduction()
		{
			HeroSectorSpawnManager spawner = HeroSectorSpawnManager.Instance;
			List<List<GameObject>> spawned = new List<List<GameObject>>();
			spawner.OnSectorSpawnedHandler += spawned.Add;
			// The reduction is asked for before the phase starts; entering the phase resets it, as
			// the later timing shows.
			spawner.ReduceSpawnTime(0.7f);

			PhaseManager.Instance.ChangePhase(true);
			List<int> shown = ShownSectors();
			// All five land on slots 4 to 9, the slots the team does not hold.
			Assert.Equal(5, shown.Count);
			Assert.True(shown.TrueForAll(slot => slot >= 4));
			Assert.Equal(5, spawned[0].Count);

			// Entering the phase reset the reduction: 1 s less 0.3 s.
			m_Wheel.Sectors[shown[0]].Hide();
			m_Wheel.Sectors[shown[1]].Hide();
			spawner.ReduceSpawnTime(0.3f);
			// Two more sectors, due after 1 − 0.3 = 0.7 s: none at 0.6 s, both at 0.8 s, reported
			// as one list of 2.
			spawner.RandomSpawnHeroSectorWithDelayTime(2);
			EngineLoop.Run(0.6f);
			Assert.Equal(3, ShownSectors().Count);
			EngineLoop.Run(0.2f);
			Assert.Equal(5, ShownSectors().Count);
			Assert.Equal(2, spawned[1].Count);

			// The phase goes with the scene: the battle loaded again shows five sectors.
			UnityEngine.SceneManagement.SceneManager.LoadScene("BattleScene");
			// Rebuilt and reseated after the load, with one step taken, as the constructor does.
			BattleScene.Build();
			BattleScene.SeatTeam();
			EngineLoop.Step();
			PhaseManager.Instance.ChangePhase(true);
			Assert.Equal(5, System.Array.FindAll(WheelComponent.Current.Sectors, sector => sector.IsShown).Length);
		}

		[Fact]
		public void SectorSpawnsSkipExcludedAndTakenSlots_StopOnInterruptOrPhaseEnd_AndKeepTheMinimumDelay()
		{
			HeroSectorSpawnManager spawner = HeroSectorSpawnManager.Instance;
			List<List<GameObject>> spawned = new List<List<GameObject>>();
			spawner.OnSectorSpawnedHandler += spawned.Add;
			PhaseManager.Instance.ChangePhase(true);
			// Five of the six slots from 4 to 9 are shown now, and free is the one left.
			int free = new List<int> { 4, 5, 6, 7, 8, 9 }.Find(slot => !m_Wheel.Sectors[slot].IsShown);

			// Excluding the only slot left leaves nothing to spawn on, yet an empty list is still
			// reported.
			spawner.RandomSpawnHeroSector(3, new List<int> { free });
			Assert.Empty(spawned[1]);
			// Without the exclusion, the 3 asked for come down to the 1 free slot.
			spawner.RandomSpawnHeroSector(3);
			Assert.Equal(new[] { m_Wheel.Sectors[free].gameObject }, spawned[2]);
			// Slot 9 is then the only free slot, so each later spawn of 1 lands there.
			m_Wheel.Sectors[9].Hide();

			// A large reduction still waits the configured minimum, 0.5 s.
			spawner.ReduceSpawnTime(5.0f);
			spawner.RandomSpawnHeroSectorWithDelayTime(1);
			EngineLoop.Run(0.4f);
			Assert.False(m_Wheel.Sectors[9].IsShown);
			EngineLoop.Run(0.2f);
			Assert.True(m_Wheel.Sectors[9].IsShown);

			m_Wheel.Sectors[9].Hide();
			spawner.RandomSpawnHeroSectorWithDelayTime(1);
			// Interrupt cancels the first delayed spawn, and leaving the hero phase cancels the
			// second, so slot 9 stays hidden after 1 s.
			spawner.Interrupt();
			spawner.RandomSpawnHeroSectorWithDelayTime(1);
			PhaseManager.Instance.ChangePhase(false);
			EngineLoop.Run(1.0f);
			Assert.False(m_Wheel.Sectors[9].IsShown);

			// Sectors placed by hand: the phase spawns none, but the reduction is reset.
			Settings.IsManuallyCreateBlueSector = true;
			PhaseManager.Instance.ChangePhase(true);
			Assert.False(m_Wheel.Sectors[9].IsShown);
			// The delay is the full 1 s again: hidden at 0.9 s, shown at 1.1 s.
			spawner.RandomSpawnHeroSectorWithDelayTime(1);
			EngineLoop.Run(0.9f);
			Assert.False(m_Wheel.Sectors[9].IsShown);
			EngineLoop.Run(0.2f);
			Assert.True(m_Wheel.Sectors[9].IsShown);
		}

		[Fact]
		public void WheelSeatsTheTeamAndClonesAndRemovingAMemberFreesItsSlot()
		{
			HeroTeamComponent team = HeroTeamComponent.Current;
			for (int i = 0; i < m_Heroes.Count; ++i)
			{
				Assert.Same(m_Heroes[i], team.GetHeroComponentBySlotIndex(i));
				Assert.Same(m_Heroes[i], team.GetHeroCellComponentByCellIndex(i).HeroComponent);
				// Slot i lies at i × 36° round the wheel.
				Assert.Equal(WheelPoint(i * 36.0f), m_Heroes[i].HandleHeroCellRotateComponentObject.transform.position);
			}

			// Cloning into free slot 5 adds a fifth hero. A second clone into the taken slot 5
			// fails, and slot 10 is past the ten slots.
			HandleHeroCellRotateComponent cell = team.CloneTeamMember(m_Heroes[0], 5);
			HeroComponent clone = cell.HeroCellComponent.HeroComponent;
			Assert.True(clone.IsClone);
			Assert.Equal("Aria", clone.name);
			Assert.Same(clone, team.GetHeroComponentBySlotIndex(5));
			Assert.Equal(5, team.GetAllHeroes().Count);
			Assert.Null(team.CloneTeamMember(m_Heroes[1], 5));
			Assert.Null(m_Wheel.AddHeroCell(m_Heroes[1].MemberInfo, true, 10));

			team.RemoveTeamMember(cell);
			Assert.Null(team.GetHeroComponentBySlotIndex(5));
			Assert.False(cell.IsInUsed);
			// The removed clone's component is no longer valid.
			Assert.False(clone.IsValid);
			Assert.Equal(4, team.GetAllHeroes().Count);
			// A cell no longer in use does not turn.
			BattleScene.Drag(cell, 5, 6);
			Assert.Equal(WheelPoint(5 * 36.0f), cell.transform.position);
			Assert.Null(m_Wheel.GetHeroCellRotateComponentBySlotIndex(6));

			// The cell no longer in use is taken for the next member.
			Assert.Same(cell, team.CloneTeamMember(m_Heroes[2], 7));
			// The reused cell keeps its hero component, now set up as Cela with her 580 HP, at
			// slot 7's 252°.
			Assert.Equal("Cela", clone.name);
			Assert.Equal(580, clone.CurrentHP);
			Assert.Equal(WheelPoint(7 * 36.0f), cell.transform.position);
		}

		[Fact]
		public void FirstTapStartsTheGameAndADragOntoAShownSectorAttacksThroughTheComboManager()
		{
			int firstInputs = 0;
			// Kept in a variable so it can be removed again after the first tap.
			HandleRotateComponent.OnFirstInputDelegate onFirstInput = () => firstInputs++;
			HandleRotateComponent.OnFirstInputHandler += onFirstInput;
			m_Builder.BuildGame(1);
			m_Level.SetupWave();
			m_Level.WaveReady();
			// The wave's set-up pauses, as its state machine sets them.
			Settings.IsGemCDPaused = true;
			Settings.IsHeroATBPaused = true;
			// A sector on slot 4 for Dax to land on.
			m_Wheel.Sectors[4].Show();
			HandleHeroCellRotateComponent dax = m_Heroes[3].HandleHeroCellRotateComponentObject;

			Input.mousePosition = BattleScene.SlotPoint(3);
			// The press starts at Dax's slot 3; as the first input, it starts the game and clears
			// the set-up and pause flags.
			Press(dax, "OnMouseDown");
			HandleRotateComponent.OnFirstInputHandler -= onFirstInput;
			Assert.True(Settings.IsGameStarted);
			Assert.Equal(1, firstInputs);
			Assert.False(Settings.IsSetupWave || Settings.IsWaitPlayerFirstInput || Settings.IsGemCDPaused || Settings.IsHeroATBPaused);

			// The cell turns by the pointer's angle round the wheel's centre.
			Input.mousePosition = BattleScene.ScreenPoint(WheelPoint(126.0f));
			// 126° lies between slot 3 at 108° and slot 4 at 144°; the cell follows the pointer
			// exactly rather than snapping to a slot.
			EngineLoop.Step();
			Assert.True(Vector3.Distance(WheelPoint(126.0f), dax.transform.position) < 0.001f);
			Input.mousePosition = BattleScene.SlotPoint(4);
			EngineLoop.Step();
			// Released over the shown sector on slot 4: Dax docks there, the sector is used up and
			// one attack command is queued with the combo manager.
			Press(dax, "OnMouseUp");
			Assert.Same(dax, m_Wheel.GetHeroCellRotateComponentBySlotIndex(4));
			Assert.Null(m_Wheel.GetHeroCellRotateComponentBySlotIndex(3));
			Assert.False(m_Wheel.Sectors[4].IsShown);
			Assert.Equal(1, ComboManager.Instance.TriggerCommandCount);
			// After 0.6 s the batch fires: combo 1, with exactly one monster hurt.
			EngineLoop.Run(0.6f);
			Assert.Equal(1, ComboManager.Instance.CurrentComboCount);
			Assert.Single(MonsterTeamComponent.Current.MonsterList.FindAll(monster => monster.CurrentHP < monster.MaxHP));

			// Let go over Cela's slot: Dax docks on the nearest free one, with no sector to attack.
			BattleScene.Drag(dax, 4, 2);
			// Slot 2 is Cela's, so Dax docks on slot 3, the nearest free one, and no command is
			// queued; the earlier one has already fired.
			Assert.Same(dax, m_Wheel.GetHeroCellRotateComponentBySlotIndex(3));
			Assert.Same(m_Heroes[2], HeroTeamComponent.Current.GetHeroComponentBySlotIndex(2));
			Assert.Equal(0, ComboManager.Instance.TriggerCommandCount);
		}

		[Fact]
		public void QuickSecondTapCastsTheActiveSkillAndStartsNoDrag_AndNothingTurnsWhilePaused()
		{
			m_Builder.BuildGame(1);
			m_Level.SetupWave();
			HeroComponent aria = m_Heroes[0];
			HandleHeroCellRotateComponent cell = aria.HandleHeroCellRotateComponentObject;
			// The meter is set full, so the active skill can be cast.
			aria.GetComponent<SkillPointPropertyComponent>().Initialize(6, 0, 6);

			// A tap then a press within the double-click time makes a double tap: the skill is
			// cast and no drag starts, so the move to slot 9 leaves the cell at slot 0.
			BattleScene.Tap(cell);
			Press(cell, "OnMouseDown");
			Assert.Equal(1, aria.ActiveSkillCounter);
			Input.mousePosition = BattleScene.SlotPoint(9);
			EngineLoop.Step();
			Assert.Equal(WheelPoint(0.0f), cell.transform.position);
			Press(cell, "OnMouseUp");

			// Paused in a drag: the drag is dropped and the release docks nothing.
			EngineLoop.Run(0.5f);
			// After 0.5 s the press is a single one again and starts a drag from slot 0.
			Input.mousePosition = BattleScene.SlotPoint(0);
			Press(cell, "OnMouseDown");
			// Pausing mid-drag: the move to slot 9 and the release do nothing, and nothing turns
			// after the pause ends.
			Settings.IsGamePaused = true;
			Input.mousePosition = BattleScene.SlotPoint(9);
			EngineLoop.Step();
			Press(cell, "OnMouseUp");
			Settings.IsGamePaused = false;
			EngineLoop.Step();
			Assert.Equal(WheelPoint(0.0f), cell.transform.position);
			Assert.Equal(1, aria.ActiveSkillCounter);
		}

		[Fact]
		public void HealCastOnAnAllyMovesOntoItsCell()
		{
			Transform cell = m_Heroes[1].HandleHeroCellRotateComponentObject.transform;
			// Borin is at 300 of 900, so Cela's active skill heals him and its effect goes to his
			// cell.
			m_Heroes[1].OnHurt(600, false, null);
			m_Heroes[2].TriggerActiveSkill(false);
			// After one step the effect has moved onto the cell, ending as its child at local
			// zero.
			EngineLoop.Step();
			HeroRotateEffectComponent effect = cell.GetComponentInChildren<HeroRotateEffectComponent>();
			Assert.Same(cell, effect.transform.parent);
			Assert.Equal(Vector3.zero, effect.transform.localPosition);

			// A later Heal, cast after the first one's life is over, ends on the cell too.
			EngineLoop.Run(BattleEffectManager.Instance.EffectLifeTime + 0.1f);
			m_Heroes[1].OnHurt(600, false, null);
			m_Heroes[2].TriggerActiveSkill(false);
			EngineLoop.Step();
			effect = cell.GetComponentInChildren<HeroRotateEffectComponent>();
			Assert.Same(cell, effect.transform.parent);
			Assert.Equal(Vector3.zero, effect.transform.localPosition);
		}
	}
}

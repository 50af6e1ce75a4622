using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace GalriVo.Inverse.Example
{
	/// <summary>
	/// The battle: level 1 built, the starting team seated on the wheel, its waves of monsters, the
	/// player's drags onto sectors batched into combos, active skills by double click, the
	/// monsters' skills, until a win or a loss.
	/// </summary>
	public static class BattleScene
	{
		public static void Run()
		{
			UnityEngine.Random.InitState(5);
			GamePlayComponent gamePlay = Build();
			List<HeroComponent> heroes = SeatTeam();
			LevelSystem.Instance.LevelID = 1;
			Console.WriteLine("Level 1 built: " + GameObject.Find("Level").GetComponent<GameBuilderComponent>().BuildGame(1));
			LevelComponent level = LevelComponent.Current;

			// The state machines: the first tap starts the hero phase, and each sector used is
			// spawned again after a while.
			HandleRotateComponent.OnFirstInputDelegate firstInput = () => PhaseManager.Instance.ChangePhase(true);
			HandleRotateComponent.OnFirstInputHandler += firstInput;
			ComboManager.HeroTriggerNormalAttackHandler += attackers => HeroSectorSpawnManager.Instance.RandomSpawnHeroSectorWithDelayTime(attackers.Count);
			EngineLoop.Step();

			while (!gamePlay.Lose && !(gamePlay.Win && level.IsEnd()))
			{
				if (gamePlay.Win)
				{
					level.SetupWave();
					MonsterTeamComponent.Current.MonsterList.ForEach(Enter);
					level.WaveReady();
					Console.WriteLine("Wave " + level.CurrentWaveIndex + ": " + string.Join(", ", MonsterTeamComponent.Current.MonsterList.ConvertAll(each => each.name)));
					EngineLoop.Run(1.0f);
					if (!GamePlaySettings.Instance.IsGameStarted)
					{
						Tap(heroes[0].HandleHeroCellRotateComponentObject);
					}
				}

				// The player docks up to three heroes on sectors at once: one combo batch.
				DragHeroesOntoSectors(UnityEngine.Random.Range(1, 4));
				EngineLoop.Run(0.6f);
				ComboManager.Instance.ShowComboUI();

				// A hero whose meter is full is double clicked.
				heroes.FindAll(hero => hero.CanTriggerActiveSkill(true)).ForEach(hero => DoubleClick(hero.HandleHeroCellRotateComponentObject));
				EngineLoop.Run(0.4f);
			}
			HandleRotateComponent.OnFirstInputHandler -= firstInput;

			PrintHP();
			Console.WriteLine((gamePlay.Win ? "Win" : "Lose") + ": wave " + level.CurrentWaveIndex + " of " + level.TotalWaveCount + ", best combo " + LevelSystem.Instance.MaxComboCount + ", time up " + LevelControlComponent.Instance.IsTimeUp);
		}

		/// <summary>
		/// Drags living heroes, each onto the nearest shown sector, turning them slot by slot. A
		/// hero is dragged once a time: a second tap so soon would be a double click.
		/// </summary>
		static void DragHeroesOntoSectors(int count)
		{
			WheelComponent wheel = WheelComponent.Current;
			List<HandleHeroCellRotateComponent> dragged = new List<HandleHeroCellRotateComponent>();
			for (int to = 0; to < 10 && dragged.Count < count; ++to)
			{
				for (int d = 1; d < 10 && wheel.Sectors[to].IsShown; ++d)
				{
					int from = (to + (d % 2 == 0 ? d / 2 : -(d + 1) / 2) + 10) % 10;
					HandleHeroCellRotateComponent cell = wheel.GetHeroCellRotateComponentBySlotIndex(from);
					if (null != cell && !cell.HeroCellComponent.HeroComponent.IsDead && !dragged.Contains(cell))
					{
						Drag(cell, from, to);
						dragged.Add(cell);
					}
				}
			}
		}

		public static void Drag(HandleHeroCellRotateComponent cell, int from, int to)
		{
			int turn = (to - from + 15) % 10 - 5;
			Input.mousePosition = SlotPoint(from);
			Input.SendMouseEvent(cell.gameObject, "OnMouseDown");
			for (int i = 1; i <= Math.Abs(turn); ++i)
			{
				Input.mousePosition = SlotPoint(from + Math.Sign(turn) * i);
				EngineLoop.Step();
			}
			Input.SendMouseEvent(cell.gameObject, "OnMouseUp");
			Console.WriteLine("Drag " + cell.HeroCellComponent.HeroComponent.name + " from slot " + from + " to " + to);
		}

		public static void Tap(HandleHeroCellRotateComponent cell)
		{
			Input.mousePosition = ScreenPoint(cell.transform.position);
			Input.SendMouseEvent(cell.gameObject, "OnMouseDown");
			Input.SendMouseEvent(cell.gameObject, "OnMouseUp");
			EngineLoop.Step();
		}

		public static void DoubleClick(HandleHeroCellRotateComponent cell)
		{
			Tap(cell);
			Tap(cell);
		}

		public static Vector3 SlotPoint(int slotIndex)
		{
			return ScreenPoint(WheelComponent.Current.transform.position + Quaternion.AngleAxis(slotIndex * 36.0f, Vector3.forward) * new Vector3(WheelComponent.Current.Radius, 0.0f, 0.0f));
		}

		/// <summary>
		/// The pointer's place over a point of the world (a mouse position has no depth).
		/// </summary>
		public static Vector3 ScreenPoint(Vector3 position)
		{
			Vector3 point = Camera.main.WorldToScreenPoint(position);
			return new Vector3(point.x, point.y, 0.0f);
		}

		/// <summary>
		/// The scene's objects, with their serialized references set as the scene holds them.
		/// </summary>
		public static GamePlayComponent Build()
		{
			GameObject wheel = new GameObject("Wheel");
			WheelComponent wheelComponent = wheel.AddComponent<WheelComponent>();
			wheelComponent.Sectors = new SectorAttackSkillComponent[10];
			for (int i = 0; i < 10; ++i)
			{
				GameObject sector = new GameObject("Sector" + i);
				sector.transform.SetParent(wheel.transform, false);
				sector.transform.localRotation = Quaternion.AngleAxis(i * 36.0f, Vector3.forward);
				wheelComponent.Sectors[i] = sector.AddComponent<SectorAttackSkillComponent>();
				sector.SetActive(false);
			}
			new GameObject("HeroSectorSpawnManager").AddComponent<HeroSectorSpawnManager>();
			Set(new GameObject("BattleEffectManager").AddComponent<BattleEffectManager>(), "m_WheelEffectRoot", wheel.transform);
			new GameObject("ActiveSkillEffectList");
			new GameObject("HeroTeam").AddComponent<HeroTeamComponent>();

			GameObject level = new GameObject("Level");
			LevelComponent levelComponent = level.AddComponent<LevelComponent>();
			Set(levelComponent, "m_LevelControlComponent", level.AddComponent<LevelControlComponent>());
			Set(levelComponent, "m_Background", new GameObject("Background").AddComponent<Image>());
			Set(levelComponent, "m_SceneEffectBack", new GameObject("SceneEffectBack"));
			Set(levelComponent, "m_SceneEffectFront", new GameObject("SceneEffectFront"));
			level.AddComponent<GameBuilderComponent>().LevelComponent = levelComponent;
			new GameObject("MonsterTeam").AddComponent<MonsterTeamComponent>().CurrentLevelComponent = levelComponent;

			GameObject combo = new GameObject("Combo");
			GameObject comboText = new GameObject("Text");
			comboText.transform.SetParent(combo.transform, false);
			ComboComponent comboComponent = combo.AddComponent<ComboComponent>();
			Set(comboComponent, "m_ComboText", comboText.AddComponent<Text>());
			combo.SetActive(false);
			new GameObject("ComboManager").AddComponent<ComboManager>().ComboComponentObject = comboComponent;

			return new GameObject("GamePlay").AddComponent<GamePlayComponent>();
		}

		/// <summary>
		/// The active team, member i seated by the wheel in slot i.
		/// </summary>
		public static List<HeroComponent> SeatTeam()
		{
			HeroTeamComponent.Current.Initialized();
			List<HeroComponent> heroes = new List<HeroComponent>();
			TeamInfo.MemberInfo[] members = HeroTeamComponent.Current.TeamInfoObject.TeamMemberArray;
			for (int i = 0; i < members.Length; ++i)
			{
				heroes.Add(WheelComponent.Current.AddHeroCell(members[i], false, i).HeroCellComponent.HeroComponent);
			}
			return heroes;
		}

		public static MonsterComponent SpawnMonster(int monsterID, Vector3 position)
		{
			GameObject monsterObject = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Monster"), position, Quaternion.identity);
			MonsterComponent monster = monsterObject.GetComponent<MonsterComponent>();
			monster.SetupMonster(MonsterSystem.Instance.GetMonsterByID(monsterID));
			MonsterTeamComponent.Current.AddMonstersReference(monster);
			Enter(monster);
			return monster;
		}

		/// <summary>
		/// The monster's state machines: the variable that the game sets, then its entrance.
		/// </summary>
		public static void Enter(MonsterComponent monster)
		{
			Array.Find(monster.GetComponents<PlayMakerFSM>(), fsm => fsm.FsmName == "Monster").FsmVariables.DeclareBool("IsGetNextSkill");
			monster.Enter();
		}

		static void PrintHP()
		{
			List<string> hp = new List<string>();
			foreach (CharacterComponent each in HeroTeamComponent.Current.GetAllCharacters())
			{
				hp.Add(each.name + " " + each.CurrentHP);
			}
			foreach (CharacterComponent each in MonsterTeamComponent.Current.CharacterComponentList)
			{
				hp.Add(each.name + " " + each.CurrentHP);
			}
			Console.WriteLine("HP: " + string.Join(", ", hp) + "; combo " + ComboManager.Instance.CurrentComboCount);
		}

		/// <summary>
		/// Sets a serialized field, as the scene file does.
		/// </summary>
		public static void Set(object component, string field, object value)
		{
			component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(component, value);
		}
	}
}

using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace GalriVo.Inverse.Example
{
	/// <summary>
	/// The battle: the starting team on hero cells, a wave of monsters, the player's taps batched
	/// into combos, active skills when full, the monsters' skills, until a win or a loss.
	/// </summary>
	public static class BattleScene
	{
		public static void Run()
		{
			UnityEngine.Random.InitState(5);
			GamePlayComponent gamePlay = Build();
			List<HeroComponent> heroes = SeatTeam();
			SpawnMonster(1, new Vector3(-2.0f, 3.0f, 0.0f));
			SpawnMonster(2, new Vector3(0.0f, 3.0f, 0.0f));
			SpawnMonster(1, new Vector3(2.0f, 3.0f, 0.0f));
			StartBattle();

			// Each second the player docks one to three heroes on sectors: one combo batch.
			for (int second = 1; second <= 120 && !gamePlay.Win && !gamePlay.Lose; ++second)
			{
				if (second % 5 == 0)
				{
					PrintHP();
				}

				List<HeroComponent> alive = HeroTeamComponent.Current.GetAlivedHeroes(false);
				int count = UnityEngine.Random.Range(1, 4);
				for (int i = 0; i < count && i < alive.Count; ++i)
				{
					ComboManager.Instance.AddTriggerCommand(alive[UnityEngine.Random.Range(0, alive.Count)], HeroComponent.TriggerableCommand.DirectAttack);
				}
				EngineLoop.Run(0.6f);
				ComboManager.Instance.ShowComboUI();

				// A hero whose meter is full is double clicked.
				foreach (HeroComponent hero in heroes)
				{
					if (hero.CanTriggerActiveSkill(true))
					{
						hero.TriggerActiveSkill(true);
					}
				}
				EngineLoop.Run(0.4f);
			}

			PrintHP();
			Console.WriteLine(gamePlay.Win ? "Win" : (gamePlay.Lose ? "Lose" : "No result"));
		}

		/// <summary>
		/// The scene's objects, with their serialized references set as the scene holds them.
		/// </summary>
		public static GamePlayComponent Build()
		{
			GameObject wheel = new GameObject("Wheel");
			wheel.AddComponent<WheelComponent>();
			Set(new GameObject("BattleEffectManager").AddComponent<BattleEffectManager>(), "m_WheelEffectRoot", wheel.transform);
			new GameObject("ActiveSkillEffectList");
			new GameObject("HeroTeam").AddComponent<HeroTeamComponent>();

			GameObject level = new GameObject("Level");
			LevelComponent levelComponent = level.AddComponent<LevelComponent>();
			Set(levelComponent, "m_LevelControlComponent", level.AddComponent<LevelControlComponent>());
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

			// The "Monster" state machine's variable that the game sets.
			Array.Find(monsterObject.GetComponents<PlayMakerFSM>(), fsm => fsm.FsmName == "Monster").FsmVariables.DeclareBool("IsGetNextSkill");
			monster.Enter();
			return monster;
		}

		/// <summary>
		/// The wave is ready: skills that refer to the team, the leader's and the equipment's skills,
		/// then the player's first tap starts the hero phase.
		/// </summary>
		public static void StartBattle()
		{
			HeroTeamComponent.Current.LateSetupSkill();
			HeroTeamComponent.Current.CastLeaderSkill();
			HeroTeamComponent.Current.CastEquipmentSkillList();
			GamePlaySettings.Instance.IsGameStarted = true;
			PhaseManager.Instance.ChangePhase(true);
			EngineLoop.Run(1.0f);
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

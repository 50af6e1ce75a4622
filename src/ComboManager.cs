/*
 * Collects hero trigger commands into timed batches and keeps the running combo count that
 * team-attack bonuses raise. AddTriggerCommand queues a command and starts one coroutine per
 * batch. After the configured threshold, the coroutine fires every queued command and raises
 * HeroTriggerNormalAttackHandler. It then applies the team bonus for the batch size and clears the
 * queue. Combo counts map to effects and attack rates through the configured lookup table.
 * ResetCombo records the total, hides the UI and returns the count to zero.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
namespace GalriVo.Inverse
{
	public class ComboManager : MonoBehaviour
	{
		private static ComboManager m_Instance = null;
		/// <summary>
		/// Returns the cached instance. On first use it searches the scene, and if none is found it
		/// creates a new GameObject with this component.
		/// </summary>
		public static ComboManager Instance
		{
			get
			{
				if( m_Instance == null )
				{
					m_Instance = FindObjectOfType<ComboManager>();
					if( m_Instance == null )
					{
						GameObject go = new GameObject( "ComboManager" );
						m_Instance = go.AddComponent<ComboManager>();
					}
				}
				return m_Instance;
			}
		}

		public int CurrentComboCount
		{
			get { return m_CurrentComboCount; }
		}

		public ComboComponent ComboComponentObject;

		/// <summary>
		/// The event is static, so its subscribers are not tied to one manager, and OnDestroy
		/// clears all of them. It receives the heroes whose commands fired in one batch.
		/// </summary>
		public static event System.Action< List<CharacterComponent> > HeroTriggerNormalAttackHandler;

		private int m_CurrentComboCount;

		/// <summary>
		/// This is non-null while a batch is pending, so AddTriggerCommand starts only one batch
		/// timer at a time.
		/// </summary>
		protected Coroutine m_TriggerComandRoutine;

		public class TriggerCommand
		{
			public HeroComponent Triggerer;
			public HeroComponent.TriggerableCommand Command;

			public TriggerCommand()
			{
				Triggerer = null;
				Command = HeroComponent.TriggerableCommand.Unknown;
			}

			public TriggerCommand( HeroComponent triggerer, HeroComponent.TriggerableCommand command )
			{
				Triggerer = triggerer;
				Command = command;
			}
		}
		protected List<CharacterComponent> m_TriggerHeroList = new List<CharacterComponent>();
		protected List<TriggerCommand> m_TriggerCommandList = new List<TriggerCommand>();

		public int TriggerCommandCount 
		{
			get 
			{
				return ( m_TriggerCommandList == null ? 0 : m_TriggerCommandList.Count );
			}
		}

		void OnDestroy()
		{
			HeroTriggerNormalAttackHandler = null;
		}

		/// <summary>
		/// The first command after an idle period starts the timer, and later commands join the
		/// same batch until it fires.
		/// </summary>
		public void AddTriggerCommand( HeroComponent triggerer, HeroComponent.TriggerableCommand command )
		{
			m_TriggerCommandList.Add( new TriggerCommand( triggerer, command ) );

			if( m_TriggerComandRoutine == null )
			{
				m_TriggerComandRoutine = StartCoroutine( OnTriggerCommandExecute() );
			}
		}

		private IEnumerator OnTriggerCommandExecute()
		{
			// Commands queued during this wait still join the batch, because the list is read only
			// after it.
			yield return new WaitForSeconds( GameConfig.Instance.Config.TriggerThreshold );

			m_TriggerHeroList.Clear();
			for( int i = 0; i < m_TriggerCommandList.Count; ++i )
			{
				TriggerCommand command = m_TriggerCommandList[i];
				if( command.Triggerer != null )
				{
					command.Triggerer.TriggerCommand( command.Command );
					// Each triggerer receives the full queue length, and that length counts
					// entries whose triggerer is null.
					command.Triggerer.MutualAttack( m_TriggerCommandList.Count );
					m_TriggerHeroList.Add( command.Triggerer );
				}
			}
			if( HeroTriggerNormalAttackHandler != null )
			{
				HeroTriggerNormalAttackHandler( m_TriggerHeroList );
			}
			//Team attack
			int mutual_attack_count = Mathf.Min( m_TriggerCommandList.Count, 4 ) - 1;
			if( mutual_attack_count >= 0 )
			{
				AnalyticsManager.Instance.OnMutualAttack( mutual_attack_count ); 
				m_CurrentComboCount += GameConfig.Instance.Config.TeamAttackBonus[ mutual_attack_count ].Combos;

				if( !string.IsNullOrEmpty( GameConfig.Instance.Config.TeamAttackBonus[ mutual_attack_count ].Effect ) )
				{
					GameObject effect = BattleEffectManager.Instance.SpawnAutoRecycledEffect( GameConfig.Instance.Config.TeamAttackBonus[ mutual_attack_count ].Effect, Vector3.zero, true, BattleEffectManager.Instance.GetWheelEffectRoot() );
					if( effect != null )
					{
						// The local position is zeroed after spawning, which puts the effect at
						// the origin of the wheel root.
						effect.transform.localPosition = Vector3.zero;
					}
				}
				if( !string.IsNullOrEmpty( GameConfig.Instance.Config.TeamAttackBonus[ mutual_attack_count ].Effect2 ) )
				{
					// One Effect2 is spawned on each command's living triggerer, not once per team.
					for( int i = 0; i < m_TriggerCommandList.Count; ++i )
					{
						if( m_TriggerCommandList[i].Triggerer == null )
						{
							continue;
						}
						GameObject effect = BattleEffectManager.Instance.SpawnAutoRecycledEffect( GameConfig.Instance.Config.TeamAttackBonus[ mutual_attack_count ].Effect2, Vector3.zero, true, m_TriggerCommandList[i].Triggerer.GetEffectRotationGroupTransform() );
						if( effect != null )
						{
							effect.transform.localPosition = Vector3.zero;
						}
					}
				}
			}
			// Clearing both fields re-arms AddTriggerCommand for the next batch.
			m_TriggerComandRoutine = null;
			m_TriggerCommandList.Clear();
		}

		/// <summary>
		/// Finds the first queued command from this object's HeroComponent, at index i. It then
		/// builds i+1 numbers of the form current + i + 1 + j*N - GetDecendingSum(j), where N is
		/// the queue length. With a combo of 10, N = 3 and i = 1, this gives "12,14". The result is
		/// empty when the object has no queued command.
		/// </summary>
		public string GetComboListString( GameObject triggerer )
		{
			string output = string.Empty;
			if( m_TriggerCommandList != null && triggerer != null )
			{
				for( int i = 0; i < m_TriggerCommandList.Count; ++i )
				{
					if( m_TriggerCommandList[i].Triggerer == triggerer.GetComponent<HeroComponent>() )
					{
						string[] combo = new string[ i + 1 ];
						for( int j = 0; j < i + 1; ++j )
						{
							combo[j] = ( m_CurrentComboCount + i + 1 + j * ( m_TriggerCommandList.Count ) - GetDecendingSum( j ) ).ToString();
						}
						output = string.Join( ",", combo );
						break;
					}
				}
			}
			return output;
		}

		/// <summary>
		/// Returns 1 + 2 + ... + number, so 3 gives 6. Zero or a negative input gives 0.
		/// </summary>
		public int GetDecendingSum( int number )
		{
			int sum = 0;
			for( int i = 0; i < number; ++i )
			{
				sum += ( i + 1 );
			}
			return sum;
		}

		public void ResetCombo( bool isShowEffect = false )
		{
			// The break effect runs before the reset because it reads the combo count that is
			// being broken.
			if( isShowEffect )
			{
				PlayComboBreakEffect();
			}
			ActiveComboUI( false );
			// Only a positive combo is passed on as a record.
			if( m_CurrentComboCount > 0 )
			{
				LevelSystem.Instance.UpdateComboRecords( m_CurrentComboCount );
			}
			m_CurrentComboCount = 0;
		}

		public int AddComboCount( int count )
		{
			m_CurrentComboCount += count;
			return m_CurrentComboCount;
		}

		/// <summary>
		/// Picks the first entry with Min &lt;= comboCount &lt;= Max. A count that matches no entry
		/// falls back to the last entry: with ranges 0-9 and 10-19, a count of 25 uses 10-19. The
		/// result is null only when the table is empty.
		/// </summary>
		public GameConfig.ComboDataInfo GetComboData( int comboCount )
		{
			List<GameConfig.ComboDataInfo> range = GameConfig.Instance.Config.ComboLookupTable;
			GameConfig.ComboDataInfo output = null;
			for( int i = 0; i < range.Count; ++i )
			{
				if( range[i].Min <= comboCount && range[i].Max >= comboCount )
				{
					output = range[i];
					break;
				}
			}
			if( output == null && range.Count > 0 )
			{
				output = range[ range.Count - 1 ];
			}
			return output;
		}

		public string GetComboEffectName( int comboCount )
		{
			GameConfig.ComboDataInfo data = GetComboData( comboCount );
			if( data != null )
			{
				return data.Effect;
			}
			return string.Empty;
		}

		public float GetAttackRate( int comboCount )
		{
			GameConfig.ComboDataInfo data = Instance.GetComboData( comboCount );
			if( data != null )
			{
				return data.AtkRate;
			}
			// A neutral 1.0 multiplier is returned when the lookup table is empty.
			return 1.0f;
		}

		public void ShowComboUI()
		{
			if( ComboComponentObject != null )
			{
				ComboComponentObject.ShowUI( m_CurrentComboCount );
			}
		}

		protected void ActiveComboUI( bool enable )
		{
			if( ComboComponentObject != null )
			{
				ComboComponentObject.ActiveUI( enable );
			}
		}

		private void PlayComboBreakEffect()
		{
			// The effect spawns only while the combo UI object is active, and it appears at that
			// object's world position.
			if( ComboComponentObject != null && ComboComponentObject.gameObject.activeSelf )
			{
				GameObject go = BattleEffectManager.Instance.SpawnAutoRecycledEffect( string.Format( "{0}ComboTextUP", PathConfig.GAMEPLAY_PREFABS_PATH ), ComboComponentObject.gameObject.transform.position, false, null );
				if( go != null )
				{
					ComboBreakComponent breakComponent = go.GetComponent<ComboBreakComponent>();
					if( breakComponent != null )
					{
						breakComponent.SetComboText( m_CurrentComboCount.ToString() );
					}
				}
			}
		}
	}
}

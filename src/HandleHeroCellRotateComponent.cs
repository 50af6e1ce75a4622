using UnityEngine;

namespace GalriVo.Inverse
{
	/// <summary>
	/// A hero cell the player drags round the wheel. The wheel docks it on release; a double click
	/// casts its hero's active skill.
	/// </summary>
	public class HandleHeroCellRotateComponent : HandleRotateComponent
	{
		private HeroCellComponent m_HeroCellComponent = null;

		public HeroCellComponent HeroCellComponent
		{
			get
			{
				if (null == m_HeroCellComponent)
				{
					m_HeroCellComponent = GetComponent<HeroCellComponent>();
				}
				return m_HeroCellComponent;
			}
		}

		/// <summary>
		/// True while the cell holds a team member; an unused cell does not turn.
		/// </summary>
		public bool IsInUsed { get; set; }

		public override Transform RotateObject()
		{
			return transform;
		}

		protected override bool IsRotateEnabled()
		{
			return IsInUsed;
		}

		protected override void OnDoubleClick(Vector3 touchPosition)
		{
			HeroCellComponent.HeroComponent.TriggerActiveSkill(true);
		}
	}
}

using System;
using System.Collections.Generic;
using UnityEngine;

namespace GalriVo.Inverse
{
	/// <summary>
	/// The hero wheel: ten slots round its centre, slot i at i * 36 degrees, each with the sector
	/// under it. Hero cells are seated in the slots and docked there when the player lets go.
	/// </summary>
	public class WheelComponent : MonoBehaviour
	{
		public static WheelComponent Current { get; private set; }

		private const string m_HeroCellPrefabPath = "Prefabs/HeroCell";

		public float Radius = 2.0f;

		/// <summary>
		/// The sector under each slot, by slot index.
		/// </summary>
		public SectorAttackSkillComponent[] Sectors = new SectorAttackSkillComponent[0];

		private HandleHeroCellRotateComponent[] m_SlotCells = new HandleHeroCellRotateComponent[10];

		private List<HandleHeroCellRotateComponent> m_CellList = new List<HandleHeroCellRotateComponent>();

		void Awake()
		{
			Current = this;
		}

		/// <summary>
		/// Seats the member's hero in a cell at the free slot given, reusing a cell no longer in
		/// use before spawning one. Returns null when the slot is taken or out of range.
		/// </summary>
		public HandleHeroCellRotateComponent AddHeroCell(TeamInfo.MemberInfo memberInfo, bool isClone, int slotIndex)
		{
			if (slotIndex < 0 || slotIndex >= m_SlotCells.Length || null != m_SlotCells[slotIndex])
			{
				return null;
			}

			HandleHeroCellRotateComponent cell = m_CellList.Find(each => !each.IsInUsed);
			if (null == cell)
			{
				cell = ObjectSpawnPoolManager.Instance.SpawnObject(m_HeroCellPrefabPath, Vector3.zero, Quaternion.identity, true, transform).GetComponent<HandleHeroCellRotateComponent>();
				cell.Center = transform.position;
				cell.DockHandler += OnHeroCellDocked;
				m_CellList.Add(cell);
			}

			cell.IsInUsed = true;
			SeatHeroCell(cell, slotIndex);

			cell.HeroCellComponent.HeroComponent.IsClone = isClone;
			cell.HeroCellComponent.SetupHeroInfo(memberInfo);

			return cell;
		}

		public void ClearSlotIndex(HandleHeroCellRotateComponent heroCellRotateComponent)
		{
			int slotIndex = Array.IndexOf(m_SlotCells, heroCellRotateComponent);
			if (slotIndex >= 0)
			{
				m_SlotCells[slotIndex] = null;
			}
		}

		/// <summary>
		/// The cell index is the order in which the cells were spawned.
		/// </summary>
		public HeroCellComponent GetHeroCellComponentByCellIndex(int index)
		{
			return (index >= 0 && index < m_CellList.Count) ? m_CellList[index].HeroCellComponent : null;
		}

		public HandleHeroCellRotateComponent GetHeroCellRotateComponentBySlotIndex(int slotIndex)
		{
			return (slotIndex >= 0 && slotIndex < m_SlotCells.Length) ? m_SlotCells[slotIndex] : null;
		}

		private Quaternion GetSlotRotation(int slotIndex)
		{
			return Quaternion.AngleAxis(slotIndex * 360.0f / m_SlotCells.Length, Vector3.forward);
		}

		private Vector3 GetSlotPosition(int slotIndex)
		{
			return GetSlotRotation(slotIndex) * new Vector3(Radius, 0.0f, 0.0f);
		}

		private void SeatHeroCell(HandleHeroCellRotateComponent cell, int slotIndex)
		{
			ClearSlotIndex(cell);
			m_SlotCells[slotIndex] = cell;

			cell.transform.localRotation = GetSlotRotation(slotIndex);
			cell.transform.localPosition = GetSlotPosition(slotIndex);
		}

		/// <summary>
		/// Snaps the released cell to the free slot nearest to it (its own slot counts as free). A
		/// sector shown there makes the hero attack and hides.
		/// </summary>
		private void OnHeroCellDocked(HandleRotateComponent rotateComponent)
		{
			HandleHeroCellRotateComponent cell = (HandleHeroCellRotateComponent)rotateComponent;

			int slotIndex = -1;
			float nearest = float.MaxValue;
			for (int i = 0; i < m_SlotCells.Length; ++i)
			{
				float distance = Vector3.Distance(cell.transform.localPosition, GetSlotPosition(i));
				if ((null == m_SlotCells[i] || cell == m_SlotCells[i]) && distance < nearest)
				{
					slotIndex = i;
					nearest = distance;
				}
			}

			SeatHeroCell(cell, slotIndex);

			SectorAttackSkillComponent sector = Sectors[slotIndex];
			if (sector.IsShown)
			{
				ComboManager.Instance.AddTriggerCommand(cell.HeroCellComponent.HeroComponent, HeroComponent.TriggerableCommand.DirectAttack);
				sector.Hide();
			}
		}
	}
}

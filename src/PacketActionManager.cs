/*
 * Keeps one shared registry of IPacketProcessable handlers, held through weak references so that
 * registering a handler does not keep it alive. Register adds a handler once, drops collected
 * entries and re-sorts the list by ascending Priority. Process passes one ServerRepliedPacketGroup
 * to each live handler in that order, and PacketReader.Analysis calls it after building each
 * group. Unregister removes an entry at once, or queues it in m_RemoveList while m_IsProcessing is
 * set; Process applies that queue when its loop ends.
 */
using System;
using System.Collections.Generic;
using GalriVo;
using GalriVo.Inverse;
using GalriVo.Utility;

namespace GalriVo.Inverse
{
	/// <summary>
	/// Packet action manager.
	/// </summary>
	public class PacketActionManager
	{
		/// <summary>
		/// Lower values run first because Register sorts in ascending order, so a handler with
		/// Process_Priority_HIGH (1) is called before one with Process_Priority_LOW (100).
		/// </summary>
		public static int Process_Priority_HIGH = 1;
		public static int Process_Priority_MEDIUM = 50;
		public static int Process_Priority_DEFAULT = 75;
		public static int Process_Priority_LOW = 100;
		private PacketActionManager()
		{
			m_ProcessableList = new List<WeakReference>(8);
			m_RemoveList = new List<WeakReference> (4);
		}
		
		private List<WeakReference> m_ProcessableList;
		private List<WeakReference> m_RemoveList;
		private static PacketActionManager m_Instance;
		public static PacketActionManager Instance
		{
			get
			{
				if (m_Instance == null)
				{
					m_Instance = new PacketActionManager();
				}
				return m_Instance;
			}
		}
		
		public void Register(IPacketProcessable newProcessable)
		{
			if(newProcessable != null && m_ProcessableList!=null)
			{
				// The duplicate check compares the references of live targets, so registering the
				// same object twice keeps only one entry.
				WeakReference exist = m_ProcessableList.Find (each => {
					if(each.IsAlive && each.Target == newProcessable)
						return true;
					else
						return false;});
				if (exist == null)
				{
					m_ProcessableList.Add(new WeakReference(newProcessable));
					// Dead entries are pruned only here, after a new handler is added. Walking
					// backwards keeps the indices valid while RemoveAt shifts the tail.
					for (int i=m_ProcessableList.Count-1; i>=0; --i)
					{
						if (!m_ProcessableList[i].IsAlive)
						{
							m_ProcessableList.RemoveAt(i);
						}
					}
					// List.Sort is not stable, so handlers with equal Priority have no fixed order
					// relative to each other.
					m_ProcessableList.Sort((lhs, rhs) => {
						IPacketProcessable lhsTarget = (IPacketProcessable) lhs.Target;
						IPacketProcessable rhsTarget = (IPacketProcessable) rhs.Target;
						if (lhsTarget != null && rhsTarget != null)
						{
							if (lhsTarget.Priority > rhsTarget.Priority)
								return 1;
							else if (lhsTarget.Priority < rhsTarget.Priority)
								return -1;
						}
						return 0;
					});
				}
			}
		}
		
		/// <summary>
		/// While Process is iterating, removal waits for its end, so a handler removed meanwhile
		/// still gets that group.
		/// </summary>
		public void Unregister(IPacketProcessable removeObject)
		{
			if(m_ProcessableList!=null && removeObject != null)
			{
				WeakReference exist = m_ProcessableList.Find (each => {
					if(each.IsAlive && each.Target == removeObject)
						return true;
					else
						return false;}) ;
				if(exist != null)
				{
					if(!m_IsProcessing)
						m_ProcessableList.Remove(exist);
					else
						m_RemoveList.Add(exist);
				}
			}
		}
		
		private bool m_IsProcessing;
		/// <summary>
		/// Calls every live handler in priority order. Handlers collected mid-loop are skipped, not
		/// removed. The loop runs over a copy, so handlers registered meanwhile wait for the next
		/// call.
		/// </summary>
		public void Process(ServerRepliedPacketGroup packetGroup)
		{
			if(packetGroup != null && m_ProcessableList!=null)
			{
				m_IsProcessing = true;
				List<WeakReference> processableList = new List<WeakReference>(m_ProcessableList);
				
				for(int i = 0; i < processableList.Count; ++i)
				{
					IPacketProcessable processable = (IPacketProcessable) processableList[i].Target;
					if(processable != null)
					{
						processable.Process(packetGroup);
					}
				}
			}
			m_IsProcessing = false;
			if(m_RemoveList.Count > 0)
			{
				foreach(WeakReference weakRef in m_RemoveList)
				{
					m_ProcessableList.Remove(weakRef);
				}
				m_RemoveList.Clear();
			}
		}
	}
}

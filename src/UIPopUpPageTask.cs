using System;
using System.Collections.Generic;
using UnityEngine;

namespace GalriVo.Inverse
{
	/// <summary>
	/// A page waiting its turn. Tasks run one at a time, the highest priority first (in the order
	/// added among equals); a task runs its action, which opens its page on the task's page
	/// system, and the next task runs when that page closes.
	/// </summary>
	public class UIPopUpPageTask
	{
		private static List<UIPopUpPageTask> m_Queue = new List<UIPopUpPageTask>();

		static UIPopUpPageTask()
		{
			EngineLoop.OnReset += () =>
			{
				m_Queue.Clear();
				Current = null;
			};
		}

		/// <summary>
		/// The task whose page is being opened or shown.
		/// </summary>
		internal static UIPopUpPageTask Current { get; private set; }

		private Action<UIPopUpPageTask> m_OnExecute;
		private bool m_IsUnique;

		/// <param name="unique">The task is not added while one for the same page is waiting or shown.</param>
		public UIPopUpPageTask(string pageName, string prefabName, UIPageSystem pageSystem, int priority, bool unique, Action<UIPopUpPageTask> onExecute)
		{
			PageName = pageName;
			PrefabName = prefabName;
			PageSystem = pageSystem;
			Priority = priority;
			m_IsUnique = unique;
			m_OnExecute = onExecute;
		}

		internal string PageName { get; private set; }
		internal string PrefabName { get; private set; }
		internal UIPageSystem PageSystem { get; private set; }
		internal int Priority { get; private set; }
		internal MessageBoxComponent Page { get; set; }

		public static void AddTask(UIPopUpPageTask task)
		{
			// A page that a scene load destroyed ends its task too.
			if (null != Current && null == Current.Page)
			{
				Current = null;
			}
			if (task.m_IsUnique && (m_Queue.Exists(each => each.PageName == task.PageName) || (null != Current && Current.PageName == task.PageName)))
			{
				return;
			}
			int index = m_Queue.FindIndex(each => each.Priority < task.Priority);
			m_Queue.Insert(index < 0 ? m_Queue.Count : index, task);
			RunNext();
		}

		internal static void OnPageClosed(MessageBoxComponent page)
		{
			if (null != Current && Current.Page == page)
			{
				Current = null;
				RunNext();
			}
		}

		private static void RunNext()
		{
			while (null == Current && m_Queue.Count > 0)
			{
				Current = m_Queue[0];
				m_Queue.RemoveAt(0);
				Current.m_OnExecute(Current);
				// A task that opened no page is done.
				if (null == Current.Page)
				{
					Current = null;
				}
			}
		}
	}
}

using System.Collections.Generic;
using UnityEngine;

namespace GalriVo.Inverse
{
	/// <summary>
	/// Queues the resources of content entries (by ID and content type) and loads them together.
	/// Each is loaded once.
	/// </summary>
	public class ContentLoaderScheduler
	{
		private static ContentLoaderScheduler m_Instance;
		public static ContentLoaderScheduler Instance
		{
			get
			{
				if (null == m_Instance)
				{
					m_Instance = new ContentLoaderScheduler();
				}
				return m_Instance;
			}
		}

		static ContentLoaderScheduler()
		{
			EngineLoop.OnReset += () => m_Instance = null;
		}

		private readonly List<string> m_Queue = new List<string>();
		private readonly List<string> m_Loaded = new List<string>();

		/// <summary>
		/// The resources loaded so far, e.g. "26_5001" for equipment 5001.
		/// </summary>
		public IList<string> Loaded
		{
			get { return m_Loaded.AsReadOnly(); }
		}

		public void AddLoadContent(int id, int contentType)
		{
			string resourceName = contentType + "_" + id;
			if (!m_Loaded.Contains(resourceName) && !m_Queue.Contains(resourceName))
			{
				m_Queue.Add(resourceName);
			}
		}

		/// <summary>
		/// Loads what is queued through ContentResLoadManager, logging the loading text when the
		/// progress is shown.
		/// </summary>
		public void LoadGo(object arg, bool showProgress, string loadingTextKey)
		{
			if (m_Queue.Count == 0)
			{
				return;
			}
			if (showProgress)
			{
				Debug.Log(SSLocalization.Instance.GetString(loadingTextKey) + " (" + m_Queue.Count + ")");
			}
			foreach (string resourceName in m_Queue)
			{
				ContentResLoadManager.Instance.Load(resourceName, arg);
				m_Loaded.Add(resourceName);
			}
			m_Queue.Clear();
		}
	}
}

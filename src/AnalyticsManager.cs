using System.Collections.Generic;
using UnityEngine;

namespace GalriVo.Inverse
{
	/// <summary>
	/// Records the game's analytics: battle counters for the level being played, and the purchase
	/// events sent, both logged.
	/// </summary>
	public class AnalyticsManager
	{
		public enum AnalyticsCounterType
		{
			EnterLevel = 0,
		}

		public static string PurchasFailedCancelled = "Cancelled";
		public static string PurchasFailedError = "Error";
		public static string PurchasFailedNotEnoughResource = "NotEnoughResource";

		private static AnalyticsManager m_Instance;
		public static AnalyticsManager Instance
		{
			get
			{
				if (null == m_Instance)
				{
					m_Instance = new AnalyticsManager();
				}
				return m_Instance;
			}
		}

		static AnalyticsManager()
		{
			EngineLoop.OnReset += () => m_Instance = null;
		}

		/// <summary>
		/// Counts by name, e.g. "EnterLevel", "MutualAttack2", "HeroDead Aria".
		/// </summary>
		public readonly Dictionary<string, int> Counters = new Dictionary<string, int>();
		/// <summary>
		/// The events sent, oldest first, e.g. "PurchaseMade 302 Crystal 30".
		/// </summary>
		public readonly List<string> Events = new List<string>();

		/// <summary>
		/// Clears the counters for a new level.
		/// </summary>
		public void ResetData()
		{
			Counters.Clear();
		}

		public void OnAnalyticsCounterUpdate(AnalyticsManager.AnalyticsCounterType counterType)
		{
			Count(counterType.ToString());
		}

		/// <summary>
		/// Counted by the number of heroes that joined the attacker, 0 to 3.
		/// </summary>
		public void OnMutualAttack(int mutualAttackCount)
		{
			Count("MutualAttack" + mutualAttackCount);
		}

		public void OnHeroDead(string heroName)
		{
			Count("HeroDead " + heroName);
		}

		public void OnHeroUseSkill(string heroName)
		{
			Count("HeroUseSkill " + heroName);
		}

		public static void SendPurchaseMadeEvent(string productID, string chargeType, string price, string currencyType)
		{
			Instance.Send(string.Join(" ", "PurchaseMade", productID, chargeType, price, currencyType).TrimEnd());
		}

		public static void SendPurchaseFailedEvent(string productID, string reason)
		{
			Instance.Send(string.Join(" ", "PurchaseFailed", productID, reason));
		}

		private void Count(string name)
		{
			int count;
			Counters.TryGetValue(name, out count);
			Counters[name] = count + 1;
			Debug.Log("Analytics counter " + name + ": " + Counters[name]);
		}

		private void Send(string analyticsEvent)
		{
			Events.Add(analyticsEvent);
			Debug.Log("Analytics event: " + analyticsEvent);
		}
	}
}

using System;

namespace GalriVo.Inverse
{
	public class AnalyticsManager
	{
		public enum AnalyticsCounterType
		{
			EnterLevel = 0,
		}

		public static string PurchasFailedCancelled;
		public static string PurchasFailedError;
		public static string PurchasFailedNotEnoughResource;
		public static AnalyticsManager Instance { get; set; }
		public void ResetData()
		{
			throw new NotImplementedException();
		}
		public void OnAnalyticsCounterUpdate(AnalyticsManager.AnalyticsCounterType counterType)
		{
			throw new NotImplementedException();
		}
		public void OnMutualAttack(int mutualAttackCount)
		{
			throw new NotImplementedException();
		}
		public void OnHeroDead(string heroName)
		{
			throw new NotImplementedException();
		}
		public void OnHeroUseSkill(string heroName)
		{
			throw new NotImplementedException();
		}
		public static void SendPurchaseMadeEvent(string productID, string chargeType, string price, string currencyType)
		{
			throw new NotImplementedException();
		}
		public static void SendPurchaseFailedEvent(string productID, string reason)
		{
			throw new NotImplementedException();
		}
	}
}

using System;
using Newtonsoft.Json;
using UnityEngine;

namespace GalriVo.Inverse
{
	/// <summary>
	/// The game's content, read from Resources/Content on first use.
	/// </summary>
	public class ContentManager
	{
		private static ContentManager m_Instance;
		public static ContentManager Instance
		{
			get
			{
				if (m_Instance == null)
				{
					m_Instance = new ContentManager();
				}
				return m_Instance;
			}
		}

		public static T LoadContent<T>(string name)
		{
			TextAsset asset = Resources.Load<TextAsset>("Content/" + name);
			return asset == null ? default(T) : JsonConvert.DeserializeObject<T>(asset.text);
		}

		public int GetIDFromSpineName(string spineName)
		{
			throw new NotImplementedException();
		}
		public string GetSpineResourceName(int resourceID)
		{
			throw new NotImplementedException();
		}
		public bool IsResourceExists(string resourceName)
		{
			throw new NotImplementedException();
		}

		private StoreContent m_StoreContent;
		public StoreContent GetStoreContent()
		{
			if (m_StoreContent == null)
			{
				m_StoreContent = LoadContent<StoreContent>("Store");
			}
			return m_StoreContent;
		}

		public StoreContent.StoreItem GetStoreItem(int storeItemID)
		{
			int index = GetStoreItemIndex(storeItemID);
			return index < 0 ? null : GetStoreContent().storeItemList[index];
		}

		/// <summary>
		/// The item's place in the store content, or -1 when the content lacks it.
		/// </summary>
		public int GetStoreItemIndex(int storeItemID)
		{
			StoreContent content = GetStoreContent();
			return content == null ? -1 : content.storeItemList.FindIndex(each => each.id == storeItemID);
		}

		public StoreContent.SaleArea GetSaleAreaByStoreItemID(int storeItemID)
		{
			StoreContent.StoreItem item = GetStoreItem(storeItemID);
			return item == null ? null : GetStoreContent().saleAreaList.Find(each => each.id == item.saleAreaId);
		}
	}
}

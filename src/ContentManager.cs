using System.Collections.Generic;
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

		/// <summary>
		/// A row of the spine resource table: a skeleton's name and the resource that holds it.
		/// </summary>
		private class SpineResource
		{
			public int ID;
			public string Name;
			public string Resource;
		}

		private List<SpineResource> m_SpineResourceList;
		private List<SpineResource> SpineResourceList
		{
			get
			{
				if (m_SpineResourceList == null)
				{
					m_SpineResourceList = LoadContent<List<SpineResource>>("SpineResources");
				}
				return m_SpineResourceList;
			}
		}

		/// <summary>
		/// 0 when the table has no such skeleton.
		/// </summary>
		public int GetIDFromSpineName(string spineName)
		{
			SpineResource row = SpineResourceList.Find(each => each.Name == spineName);
			return row == null ? 0 : row.ID;
		}

		public string GetSpineResourceName(int resourceID)
		{
			SpineResource row = SpineResourceList.Find(each => each.ID == resourceID);
			return row == null ? null : row.Resource;
		}

		public bool IsResourceExists(string resourceName)
		{
			return !string.IsNullOrEmpty(resourceName) && Resources.Load<TextAsset>(resourceName) != null;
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

using UnityEngine;

namespace GalriVo.Inverse
{
	/// <summary>
	/// A cell of the wheel holding a hero (the hero cell prefab's root).
	/// </summary>
	public class HeroCellComponent : MonoBehaviour
	{
		[SerializeField]
		private HeroComponent m_HeroComponent = null;

		public HeroComponent HeroComponent
		{
			get { return m_HeroComponent; }
		}

		/// <summary>
		/// Sets up the cell's hero from the member; null empties it.
		/// </summary>
		public void SetupHeroInfo(TeamInfo.MemberInfo memberInfo)
		{
			m_HeroComponent.SetupHero(memberInfo);
		}
	}
}

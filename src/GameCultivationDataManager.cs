
/*
 * Declares only the TYPE enum of cultivation kinds: new hero, equipment and material.
 */
namespace GalriVo.Inverse
{
	public class GameCultivationDataManager
	{
		public enum TYPE
		{
			CULTIVATION_NEW_HERO = 0,
			CULTIVATION_EQUIPMENT = 1,
			CULTIVATION_MATERIAL = 2,
		}
	}
}

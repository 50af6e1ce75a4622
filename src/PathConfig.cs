/*
 * Resources path prefixes held as settable static strings; only the gameplay one ends with a
 * slash.
 */
namespace GalriVo.Inverse
{
	public static class PathConfig
	{
		public static string GAMEPLAY_PREFABS_PATH = "Prefabs/GamePlay/";
		public static string ATMOSPHERE_PREFABS_PATH = "Prefabs/Atmosphere";
		public static string SPRITES_PATH = "Sprites";
	}
}

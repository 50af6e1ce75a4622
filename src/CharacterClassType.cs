/*
 * Four character classes, each pinned to a fixed number from 0 to 3.
 */
namespace GalriVo.Inverse
{
	public enum CharacterClassType
	{
		Attack = 0,
		Defense = 1,
		Heal = 2,
		Support = 3,
	}
}

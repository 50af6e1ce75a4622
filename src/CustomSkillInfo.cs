
namespace GalriVo.Inverse
{
	public class CustomSkillInfo
	{
		public float EquipmentValue { get; set; }
		public string Description { get; set; }
	}
}

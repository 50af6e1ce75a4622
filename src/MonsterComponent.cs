using System;

namespace GalriVo.Inverse
{
	public class MonsterComponent : CharacterComponent
	{
		public bool IsReadyForEnter { get; set; }
		public bool IsEnteredScene { get; set; }
		public bool IsReadyForDrop { get; set; }
		public bool MarkAsTarget(bool isTarget, bool isForcedTarget)
		{
			throw new NotImplementedException();
		}
		public void TriggerHurt()
		{
			throw new NotImplementedException();
		}
		public void RunAnimation(string animationName)
		{
			throw new NotImplementedException();
		}
		public void ResetSkillPoolFlags()
		{
			throw new NotImplementedException();
		}
	}
}

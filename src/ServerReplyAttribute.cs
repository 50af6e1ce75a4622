using System;

namespace GalriVo.Inverse
{
	/// <summary>
	/// Marks a reply packet class for PacketReader's registration scan.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = false)]
	public sealed class ServerReplyAttribute : Attribute
	{
	}
}

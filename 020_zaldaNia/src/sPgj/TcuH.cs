using System;

namespace sPgj
{
	/// <summary>
	/// Sbyte flags in which Edge is 2 and Label is 12, which share no bits, so both set together
	/// give 14.
	/// </summary>
	[Flags]
	public enum TcuH : sbyte
	{
		Edge = 2,
		Label = 12
	}
}

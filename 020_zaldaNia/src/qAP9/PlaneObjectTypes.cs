/*
 * Flag values in an sbyte: Edge sets bit 2, Label sets bits 4 and 8, All sets the low four bits.
 */
using System;

namespace qAP9
{
	[Flags]
	public enum PlaneObjectTypes : sbyte
	{
		Edge = 2,
		Label = 0xC,
		All = 0xF
	}
}

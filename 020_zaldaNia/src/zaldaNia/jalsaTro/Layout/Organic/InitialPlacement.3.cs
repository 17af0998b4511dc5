/*
 * Three sbyte starting-position choices: random, zero, or as is.
 */
using System;

namespace zaldaNia.jalsaTro.Layout.Organic
{
	public enum InitialPlacement : sbyte
	{
		Random,
		Zero,
		AsIs
	}
}

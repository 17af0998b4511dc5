/*
 * Cloneable port location parameter that reports which owners it supports.
 */
using System;

namespace jhp8
{
	public interface IPortLocationParameter : ICloneable
	{
		bool Supports([Lh03] WhNV owner);
	}
}

/*
 * Lists four partition modes with implicit sbyte values 0 to 3; Single is zero.
 */
using System;

using zaldaNia.jalsaTro.Algorithms;



namespace zaldaNia.jalsaTro.Layout.Partial
{
	public enum PartitionMode : sbyte
	{
		Single, 
		Connected, 
		Clustering, 
		Customized
	}
}

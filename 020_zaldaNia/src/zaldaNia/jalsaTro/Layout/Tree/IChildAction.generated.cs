/*
 * Single-bit values 1, 2, 4 and 8 let several sides be combined with bitwise OR.
 */
using zaldaNia.jalsaTro.Algorithms;



namespace zaldaNia.jalsaTro.Layout.Tree
{
	public enum PortSides : sbyte
	{
		North = 1, 
		East = 2, 
		South = 4, 
		West = 8
	}
}

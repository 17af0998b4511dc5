/*
 * Node cursor that can also jump straight to its first or last element.
 */
using zaldaNia.jalsaTro.Util;
namespace zaldaNia.jalsaTro.Algorithms
{
	public interface INodeCursor: ICursor
	{
		Node Node
		{ get; }
		void MoveToFirst();
		void MoveToLast();
	}
}

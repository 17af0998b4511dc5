/*
 * Declares a node cursor that can also jump to its first or last element.
 */
namespace zaldaNia.jalsaTro.Algorithms{
	public interface INodeCursor:ICursor{
		Node Node{get;}
		void MoveToFirst();
		void MoveToLast();

	}

}

/*
 * Declares an edge cursor that can also jump to its first or last element.
 */
namespace zaldaNia.jalsaTro.Algorithms{
	public interface IEdgeCursor:ICursor{
		Edge Edge{get;}
		void MoveToFirst();
		void MoveToLast();
	}

}

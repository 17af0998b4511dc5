/*
 * Contract for a positional cursor over a sequence of Size elements.
 */
namespace zaldaNia.jalsaTro.Algorithms
{
	public interface ICursor
	{
		bool Ok
		{ get; }
		
		void Next();
		
		void MoveBeforeFirst();
		
		void MoveAfterLast();
		
		void Reset();
		
		object Current
		{ get; }
		
		int Size
		{ get; }
	}
}

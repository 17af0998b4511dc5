/*
 * Declares iteration over a sequence: stepping, rewinding, jumping to either end, and reading the
 * current item and size.
 */
namespace zaldaNia.jalsaTro.Algorithms
{
	public interface ICursor
	{
		bool Ok { get; }

		void Next();

		void Reset();

		void MoveToLast();

		void MoveToFirst();

		object Current { get; }

		int Size { get; }
	}
}

/*
 * Declares a cursor contract: validity flag, stepping, restarting, invalidating, releasing,
 * current element and size.
 */
namespace zaldaNia.jalsaTro.Algorithms{
	public interface ICursor{
		bool Ok{get;}
		void Next();
		void Restart();
		void Invalidate();
		void Release();
		object Current{get;}
		int Size{get;}
	}

}

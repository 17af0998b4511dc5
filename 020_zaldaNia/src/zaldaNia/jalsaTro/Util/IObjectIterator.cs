/*
 * Untyped iteration with HasNext, Next and Remove; IListIterator extends it.
 */
namespace zaldaNia.jalsaTro.Util {
	public interface IObjectIterator {
		bool HasNext { get; }

		object Next();

		void Remove();
	}
}

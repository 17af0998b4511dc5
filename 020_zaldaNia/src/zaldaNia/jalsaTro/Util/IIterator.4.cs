/*
 * Forward iterator: test HasNext, take Next, and optionally Remove.
 */
namespace zaldaNia.jalsaTro.Util
{
	public interface IIterator
	{
		bool HasNext { get; }
		object Next();
		void Remove();
	}
}

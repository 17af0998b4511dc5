/*
 * Forward iterator: check HasNext, take Next, with Remove alongside.
 */
namespace zaldaNia.jalsaTro.Util
{
	public interface IIterator
	{
		bool HasNext{get;}

		object Next();

		void Remove();
	}
}

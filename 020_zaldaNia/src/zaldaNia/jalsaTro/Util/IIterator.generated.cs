/*
 * Declares a non-generic iterator with HasNext, Next returning an object, and Remove.
 */
namespace zaldaNia.jalsaTro.Util
{
	public interface IIterator
	{
		bool HasNext
		{
			get;
		}
		object Next();
		void Remove();
	}
}

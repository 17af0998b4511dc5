/*
 * Forward iteration: test HasNext, fetch Next as an object, or call Remove.
 */
namespace zaldaNia.jalsaTro.Util
{
	public interface IForwardIterator
	{
		bool HasNext
		{
			get;
		}

		object Next();

		void Remove();
	}
}

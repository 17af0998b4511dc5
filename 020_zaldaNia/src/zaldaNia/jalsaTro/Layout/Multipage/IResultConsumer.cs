/*
 * A single callback that receives a result object through Accept.
 */
namespace zaldaNia.jalsaTro.Layout.Multipage
{
	public interface IResultConsumer
	{
		void Accept(fctblefeddarobf result);
	}
}

/*
 * A read-only size contract that exposes its Width and Height as doubles.
 */
namespace jhp8
{
	public interface ISize
	{
		double Width { get; }

		double Height { get; }
	}
}

/*
 * Declares a write-only sink that accepts an int value.
 */
namespace zaldaNia.jalsaTro.Algorithms.Util{
	public interface IIntValueSink{
		int Value{set;}
	}

}

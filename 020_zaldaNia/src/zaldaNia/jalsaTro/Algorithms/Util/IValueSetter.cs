/*
 * Declares a write-only integer Value property; implementers accept an int but offer no getter.
 */
namespace zaldaNia.jalsaTro.Algorithms.Util {
	public interface IValueSetter {
		int Value { set; }
	}
}

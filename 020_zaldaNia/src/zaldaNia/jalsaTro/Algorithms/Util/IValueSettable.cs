namespace zaldaNia.jalsaTro.Algorithms.Util {
	/// <summary>
	/// Declares a write-only int Value property.
	/// </summary>
	public interface IValueSettable {
		int Value { set; }
	}
}

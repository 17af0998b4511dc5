namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental {
	/// <summary>
	/// Interface for holder of an integer value.
	/// </summary>
	public interface IValueHolder {
		/// <summary>
		/// Value can be read and replaced; IsSatisfied is a separate query method, not a property.
		/// </summary>
		int Value { get; set; }

		bool IsSatisfied();
	}
}

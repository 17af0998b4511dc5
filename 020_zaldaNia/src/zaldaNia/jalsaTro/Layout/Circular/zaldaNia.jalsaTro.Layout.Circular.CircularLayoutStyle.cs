namespace zaldaNia.jalsaTro.Layout.Circular {
	/// <summary>
	/// Supported layout styles.
	/// </summary>
	public enum CircularLayoutStyle : sbyte
	{
	    /// <summary>
	    /// These values are exclusive, not flags.
	    /// </summary>
	    Cycle = 0,
	 	Disk = 1,
		Organic = 2
	}
}

namespace zaldaNia.jalsaTro.Layout.Genealogy
{
	/// <summary>
	/// Enumeration of modes to place parent nodes relatively to
	/// the group of their child nodes.
	/// </summary>
	public enum VerticalAlignment
	{
		/// <summary>
		/// Top is -1, Center 0 and Bottom 1, so the sign gives the direction.
		/// </summary>
		Top = -1, Center = 0, Bottom = 1
	}
}

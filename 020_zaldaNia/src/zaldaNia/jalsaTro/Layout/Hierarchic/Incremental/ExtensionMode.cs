namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	/// <summary>
	/// None is 0 and Maximal is 1.
	/// </summary>
	public enum ExtensionMode
	{
		None = 0,
		Maximal = 1,
	}
}

namespace zaldaNia.jalsaTro.Layout.Organic
{
	/// <summary>
	///  Options to specify how nodes are placed. 
	/// </summary>
	public enum PlacementMode : sbyte
	{
		/// <summary>
		/// A placement according to initial layout. 
		/// </summary>
		Layout = 0,

		/// <summary>
		/// A placement with respect to fixed nodes. 
		/// </summary>
		Fixed = 1,

		/// <summary>
		/// No placement is considered. 
		/// </summary>
		Ignore = 2
	}
}

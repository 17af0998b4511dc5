namespace sPgj
{
	/// <summary>
	/// A public interface with an object property and three methods converting among PxRJ, AcB3 and
	/// object values for a zP0v. gcYF declares the same three method names.
	/// </summary>
	public interface Tctx
	{
		// Properties
		[GxGX]
		object jSXV { get; }

		[GxGX]
		PxRJ mSZ7([GxGX] txRi labelSize, [GxGX] zP0v nodeLayout, [GxGX] object param);

		[GxGX]
		AcB3 lSZO([GxGX] AP07 labelLayout, [GxGX] zP0v nodeLayout);

		[GxGX]
		object rSZq([GxGX] PxRJ labelBounds, [GxGX] zP0v nodeLayout);
	}
}

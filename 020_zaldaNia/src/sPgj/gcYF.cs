namespace sPgj
{
	/// <summary>
	/// A public interface that repeats Tctx's three method names but takes an FP0C and two zP0v
	/// values, converting among PxRJ, AcB3 and object.
	/// </summary>
	public interface gcYF
	{
		// Methods
		[GxGX]
		PxRJ mSZ7([GxGX] txRi labelSize, [GxGX] FP0C edgeLayout, [GxGX] zP0v sourceLayout, [GxGX] zP0v targetLayout, [GxGX] object parameter);

		/// <summary>
		/// lSZO here takes an HP0r where the Tctx version takes an AP07.
		/// </summary>
		[GxGX]
		AcB3 lSZO([GxGX] HP0r labelLayout, [GxGX] FP0C edgeLayout, [GxGX] zP0v sourceLayout, [GxGX] zP0v targetLayout);

		[GxGX]
		object rSZq([GxGX] PxRJ labelBounds, [GxGX] FP0C edgeLayout, [GxGX] zP0v sourceLayout, [GxGX] zP0v targetLayout);
	}
}

namespace sPgj
{
	/// <summary>
	/// An internal interface with two bool checks, one over a zaldaNia.Algorithms.Graph and one
	/// over an IEMT.
	/// </summary>
	internal interface PERq
	{
		// Methods
		bool xSIL(zaldaNia.Algorithms.Graph param0);

		bool ySIy(IEMT param0);
	}
}

namespace sPgj
{
	/// <summary>
	/// An internal interface whose methods combine this bESn with another bESn to yield a bESn,
	/// alongside int, double and bESn-returning members.
	/// </summary>
	internal interface bESn
	{
		// Methods

		[GxGX]
		bESn uSNL([GxGX] bESn other);

		[GxGX]
		bESn DSNy([GxGX] bESn other);

		[GxGX]
		bESn ESNZ([GxGX] bESn other);

		int PSNl();

		[GxGX]
		bESn rSNr();

		int jSNo([GxGX] object value);

		double nePG();
	}
}

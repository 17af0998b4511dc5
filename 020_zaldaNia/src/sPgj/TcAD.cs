namespace sPgj
{
	/// <summary>
	/// An internal interface over OPGL items: bool tests, OPGL getters, methods that accept an OPGL
	/// with an int, an int per OPGL, and two parameterless void methods.
	/// </summary>
	internal interface TcAD
	{
		// Methods

		[System.Runtime.CompilerServices.SpecialName]
		bool dr();

		bool TSAY(OPGL param0);

		void XSAt(OPGL param0, int param1);

		[System.Runtime.CompilerServices.SpecialName]
		OPGL du();

		OPGL KSAz();

		void RSAu(OPGL param0, int param1);

		void pSAh();

		int BSTW(OPGL param0);

		void GSTP();
	}
}

namespace sPgj
{
	/// <summary>
	/// An internal interface with an IEMT-taking member and two parameterless void methods.
	/// </summary>
	internal interface kE0x
	{
		// Methods

		[System.Runtime.CompilerServices.SpecialName]
		void eo(IEMT param0);

		void qSN5();

		void kSN4();
	}
}

namespace sPgj
{
	/// <summary>
	/// An internal interface of parameterless members returning a QE0F, two bools, an int and an
	/// MEQA. The MEQA return lets callers step from one instance to another.
	/// </summary>
	internal interface MEQA
	{
		// Properties

		[System.Runtime.CompilerServices.SpecialName]
		MEQA hj();

		[System.Runtime.CompilerServices.SpecialName]
		QE0F hh();

		[System.Runtime.CompilerServices.SpecialName]
		bool hl();

		[System.Runtime.CompilerServices.SpecialName]
		bool hk();

		[System.Runtime.CompilerServices.SpecialName]
		int hi();
	}
}

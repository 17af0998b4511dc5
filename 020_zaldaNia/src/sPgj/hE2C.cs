namespace sPgj
{
	/// <summary>
	/// An internal interface of parameterless members returning doubles, bools, an int, an object,
	/// and a QP7l, OxR3, Xcpe or another hE2C. One void method takes an argument.
	/// </summary>
	internal interface hE2C
	{
		// Methods

		double fSr5();

		QP7l uSr4();

		OxR3 p2();

		hE2C OSrC();

		Xcpe GSrQ();

		// Properties

		[System.Runtime.CompilerServices.SpecialName]
		bool iy();

		[System.Runtime.CompilerServices.SpecialName]
		bool ja();

		[System.Runtime.CompilerServices.SpecialName]
		bool jb();

		/// <summary>
		/// bSr9 is the only member that takes an argument, a QP7l, the same type uSr4 returns.
		/// </summary>
		void bSr9(QP7l param0);

		[System.Runtime.CompilerServices.SpecialName]
		bool ar();

		[System.Runtime.CompilerServices.SpecialName]
		int p3();

		double YSrq();

		double cSrO();

		double ASr7();

		double pSrU();

		[System.Runtime.CompilerServices.SpecialName]
		bool ap();

		[System.Runtime.CompilerServices.SpecialName]
		object iz();
	}
}

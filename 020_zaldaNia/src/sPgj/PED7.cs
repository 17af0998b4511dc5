namespace sPgj
{
	/// <summary>
	/// An internal interface of 22 parameterless members: 13 return doubles, 5 return bools, 2
	/// return KEmw, 1 returns OPGL and 1 returns another PED7. No member accepts a value, so
	/// callers only read through it. pEDG and yEDg are the shown sources of PED7 values.
	/// </summary>
	internal interface PED7
	{
		/// <summary>
		/// Both KEmw-returning members here yield values whose methods compare one KEmw against
		/// another, as KEmw declares.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		KEmw lj();

		[System.Runtime.CompilerServices.SpecialName]
		double lk();

		[System.Runtime.CompilerServices.SpecialName]
		double ll();

		[System.Runtime.CompilerServices.SpecialName]
		double lm();

		[System.Runtime.CompilerServices.SpecialName]
		double ln();

		[System.Runtime.CompilerServices.SpecialName]
		double lo();

		[System.Runtime.CompilerServices.SpecialName]
		double lp();

		[System.Runtime.CompilerServices.SpecialName]
		KEmw lq();

		[System.Runtime.CompilerServices.SpecialName]
		double ls();

		[System.Runtime.CompilerServices.SpecialName]
		double lt();

		[System.Runtime.CompilerServices.SpecialName]
		double lu();

		[System.Runtime.CompilerServices.SpecialName]
		double lv();

		[System.Runtime.CompilerServices.SpecialName]
		double lx();

		[System.Runtime.CompilerServices.SpecialName]
		OPGL lr();

		[System.Runtime.CompilerServices.SpecialName]
		bool lg();

		/// <summary>
		/// Returning PED7 from a PED7 lets a caller follow from one instance to a further one.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		PED7 lf();

		[System.Runtime.CompilerServices.SpecialName]
		double lw();

		[System.Runtime.CompilerServices.SpecialName]
		double ly();

		[System.Runtime.CompilerServices.SpecialName]
		bool ld();

		[System.Runtime.CompilerServices.SpecialName]
		bool le();

		[System.Runtime.CompilerServices.SpecialName]
		bool lh();

		[System.Runtime.CompilerServices.SpecialName]
		bool li();
	}
}

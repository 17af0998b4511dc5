namespace sPgj
{
	/// <summary>
	/// A public interface that adds and removes OPGL items, with a second, parameterless Remove
	/// overload. It also returns or accepts an AcB3 and returns an int.
	/// </summary>
	public interface MExp
	{
		void Add(OPGL node);

		void HSNS(zaldaNia.Algorithms.Edge param0);

		[System.Runtime.CompilerServices.SpecialName]
		AcB3 mSNg();

		void Remove(OPGL node);

		void Remove();

		void rSNV(AcB3 param0);

		[System.Runtime.CompilerServices.SpecialName]
		int MSNc();
	}
}

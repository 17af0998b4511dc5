namespace sPgj
{
	/// <summary>
	/// A public interface with a bool-returning member and four parameterless void operations,
	/// extended by MEeE and TcvV.
	/// </summary>
	public interface QE0F
	{
		[System.Runtime.CompilerServices.SpecialName]
		bool HSNU();

		void mSNN();

		void aSNI();

		void ISNi();

		void sSN6();
	}
}

namespace sPgj
{
	/// <summary>
	/// An internal interface with a bool test and a double result, both taking an FETz.
	/// </summary>
	internal interface QEpq
	{
		bool mSvf(FETz param0);

		double RSva(FETz param0);
	}
}

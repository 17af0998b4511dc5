namespace sPgj
{
	/// <summary>
	/// An internal interface extending tExy with void methods taking MExp, int, OPGL, BwhJ or zxVN
	/// values, plus members returning zxVN and Lwc3.
	/// </summary>
	internal interface icMB : tExy
	{
		// methods

		void NSrl(MExp param0);
		void fSro(int param0);
		void DSot(OPGL param0);
		void wS4T(BwhJ param0);

		zxVN n(zaldaNia.Algorithms.Edge edge);
		void uSOM(zxVN param0);
		Lwc3 p();
	}
}

namespace sPgj
{
	/// <summary>
	/// An internal interface of void operations over a bchJ. Six methods share one signature of a
	/// bchJ, an rEx2, a WExN and a Jccy, and two others take an MExp, qcxv, Jccy, OPGL and Edge.
	/// </summary>
	internal interface ncEQ
	{
		void ue3R(bchJ param0, rEx2 param1, WExN param2);

		/// <summary>
		/// CSJO and ASJ7 have identical parameters, so swapping them still type-checks.
		/// </summary>
		void CSJO(bchJ param0, MExp param1, qcxv param2, Jccy param3, OPGL param4, zaldaNia.Algorithms.Edge param5);

		void ASJ7(bchJ param0, MExp param1, qcxv param2, Jccy param3, OPGL param4, zaldaNia.Algorithms.Edge param5);

		/// <summary>
		/// jSJq, dSJU, QSJ4, GSJ9, mSJQ and LSJC all share this parameter list, so only the name
		/// selects the operation.
		/// </summary>
		void jSJq(bchJ param0, rEx2 param1, WExN param2, Jccy param3);

		void dSJU(bchJ param0, rEx2 param1, WExN param2, Jccy param3);

		void QSJ4(bchJ param0, rEx2 param1, WExN param2, Jccy param3);

		void GSJ9(bchJ param0, rEx2 param1, WExN param2, Jccy param3);

		void mSJQ(bchJ param0, rEx2 param1, WExN param2, Jccy param3);

		void LSJC(bchJ param0, rEx2 param1, WExN param2, Jccy param3);
	}
}

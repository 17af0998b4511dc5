namespace sPgj
{
	/// <summary>
	/// An internal interface of operations on a zaldaNia.Algorithms.Graph with OPGL, int-array,
	/// AcB3-array, WExN and rEx2 arguments. One method returns an IComparer&lt;object&gt;.
	/// </summary>
	internal interface Tcg2
	{
		// Methods

		bool PS1F(zaldaNia.Algorithms.Graph param0, OPGL param1);

		bool TS1h(zaldaNia.Algorithms.Graph param0, OPGL param1, OPGL param2);

		void nS1Y(zaldaNia.Algorithms.Graph param0, int[] param1, int[] param2);

		System.Collections.Generic.IComparer<object> lS1u(zaldaNia.Algorithms.Graph param0, AcB3[] param1, int[] param2, bool param3);

		/// <summary>
		/// jSkW and gS1z share the same graph, WExN and bool signature, so type checking cannot
		/// catch a swapped call.
		/// </summary>
		void jSkW(zaldaNia.Algorithms.Graph param0, WExN param1, bool param2);

		void gS1z(zaldaNia.Algorithms.Graph param0, WExN param1, bool param2);

		void US1t(zaldaNia.Algorithms.Graph param0, rEx2 param1, WExN param2);

		void nS1n();
	}
}

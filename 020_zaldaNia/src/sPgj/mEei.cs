namespace sPgj
{
	/// <summary>
	/// An internal interface extending SP4V with void methods that take a JE0u and an object, bool,
	/// double or int.
	/// </summary>
	internal interface mEei : SP4V
	{
		void RSNT(JE0u param0, object param1);

		void MSNp(JE0u param0, bool param1);

		void LSNX(JE0u param0, double param1);

		void aSND(JE0u param0, int param1);
	}
}

namespace sPgj
{
	/// <summary>
	/// An internal interface with two void methods over an REP9, one also taking an SP4V, and a
	/// method returning a yP0a.
	/// </summary>
	internal interface UPzp
	{
		// methods

		void YS7k(REP9 param0);

		void hS7A(REP9 param0, SP4V param1);

		// properties

		yP0a xS7p();
	}
}

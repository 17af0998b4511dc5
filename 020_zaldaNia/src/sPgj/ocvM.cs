namespace sPgj
{
	/// <summary>
	/// An internal interface returning an OPGL and a bool, with a parameterless void method and two
	/// methods that take an OPGL with an int.
	/// </summary>
	internal interface ocvM
	{
		OPGL bSAp();

		bool RSAm();

		void iSAs();

		void eSAX(OPGL param0, int param1);

		void ySAD(OPGL param0, int param1);
	}
}

namespace sPgj
{
	/// <summary>
	/// One void method taking a gEXr.
	/// </summary>
	internal interface VETE
	{
		void qS6T(gEXr param0);
	}
}

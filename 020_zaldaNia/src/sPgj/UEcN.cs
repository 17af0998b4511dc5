namespace sPgj
{
	/// <summary>
	/// One void method taking a wEPl.
	/// </summary>
	internal interface UEcN
	{
		void OS7D(wEPl param0);
	}
}

namespace sPgj
{
	/// <summary>
	/// One void method taking an FETz and a QEXm.
	/// </summary>
	internal interface qETr
	{
		void JSve(FETz param0, QEXm param1);
	}
}

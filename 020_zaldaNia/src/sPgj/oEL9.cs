namespace sPgj
{
	/// <summary>
	/// One void method taking an AEf4 and two gE4a values, like eE4J.
	/// </summary>
	internal interface oEL9
	{
		void HSI6(AEf4 param0, gE4a param1, gE4a param2);
	}
}

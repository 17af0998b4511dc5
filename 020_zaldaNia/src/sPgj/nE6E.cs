namespace sPgj
{
	/// <summary>
	/// One parameterless void method.
	/// </summary>
	internal interface nE6E
	{
		void USi2();
	}
}

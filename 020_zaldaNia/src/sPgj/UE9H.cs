namespace sPgj
{
	/// <summary>
	/// One void method taking an MEQA.
	/// </summary>
	internal interface UE9H
	{
		void FSIF(MEQA param0);
	}
}

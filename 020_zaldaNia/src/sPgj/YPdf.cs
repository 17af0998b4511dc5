namespace sPgj
{
	/// <summary>
	/// One method returning a uPZK from an OPGL and a pPyq.
	/// </summary>
	internal interface YPdf
	{
		uPZK uS4M(OPGL param0, pPyq param1);
	}
}

namespace sPgj
{
	/// <summary>
	/// An internal interface that computes a double from a PED7 and an FETz. OETf.BSvV accepts one.
	/// </summary>
	internal interface QEpA
	{
		double ySvr(PED7 param0, FETz param1);
	}
}

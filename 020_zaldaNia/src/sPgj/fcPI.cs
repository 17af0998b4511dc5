namespace sPgj
{
	/// <summary>
	/// One method returning an int from a bchJ, an IcHO and a txxp.
	/// </summary>
	internal interface fcPI
	{
		// Method

		int BSJb(bchJ param0, IcHO param1, txxp param2);
	}
}

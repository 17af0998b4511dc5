namespace sPgj
{
	/// <summary>
	/// An internal interface that produces a KEmw from a PED7, an FETz and a BEmc.
	/// </summary>
	internal interface QETy
	{
		// Method

		KEmw lSv0(PED7 param0, FETz param1, BEmc param2);
	}
}

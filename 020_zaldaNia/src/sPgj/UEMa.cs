namespace sPgj
{
	/// <summary>
	/// One method mapping an Edge to an Edge.
	/// </summary>
	internal interface UEMa
	{
		zaldaNia.Algorithms.Edge kSIc(zaldaNia.Algorithms.Edge param0);
	}
}

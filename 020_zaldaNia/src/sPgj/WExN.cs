namespace sPgj
{
	/// <summary>
	/// A public interface that maps an OPGL to a tExy and an Edge to a qcxv.
	/// </summary>
	public interface WExN
	{
		tExy TSUz(OPGL param0);

		qcxv XSUu(zaldaNia.Algorithms.Edge param0);
	}
}

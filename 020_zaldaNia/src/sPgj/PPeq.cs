namespace sPgj
{
	/// <summary>
	/// An internal interface that turns an object into a zP0v, an FP0C, an AP07 array or an HP0r
	/// array, plus a parameterless XcX5 member.
	/// </summary>
	internal interface PPeq
	{
		// methods
		zP0v cSr0(object param0);

		FP0C vSre(object param0);

		AP07[] xSrM(object param0);

		HP0r[] dSrB(object param0);

		XcX5 y();
	}
}

/*
 * The two iYME overloads take either a ratio alone or a segment index plus a ratio, and return a
 * nullable yRsD.
 */
using System;
namespace jhp8
{
	public interface ahII
	{
		[CanBeNull]
		Nullable<yRsD> iYME(double ratio);

		[CanBeNull]
		Nullable<yRsD> iYME(int segmentIndex, double ratio);

		int dYMe();

		[CanBeNull]
		Ph0S hja6();
	}
}

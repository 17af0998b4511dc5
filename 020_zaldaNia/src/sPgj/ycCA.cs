/*
 * An internal interface with two void methods that take a zcCr and one method that returns a zcCr.
 */
namespace sPgj
{
	internal interface ycCA
	{
		void bSk7(zcCr param0);

		void TSkU(zcCr param0);

		zcCr HSkN();
	}
}

/*
 * A public interface of members that return values only: OPGL, Edge, int, object, zxVN, rEx2, mws0
 * and BwhJ, plus two int-taking methods that return Vxbr. WExN.TSUz and several Jccy methods hand
 * out tExy values, and icMB extends it with void methods.
 */
using zaldaNia.Algorithms;

namespace sPgj
{
	public interface tExy
	{
		// Methods

		[System.Runtime.CompilerServices.SpecialName]
		OPGL uSUQ();

		Vxbr KSUC(int param0);

		/// <summary>
		/// ASUq takes the same int as KSUC plus a zP0v argument, and both return a Vxbr.
		/// </summary>
		Vxbr ASUq(int param0, zP0v param1);

		[System.Runtime.CompilerServices.SpecialName]
		zxVN xSU7();

		int ESUU();

		[System.Runtime.CompilerServices.SpecialName]
		object pSU6();

		// Properties

		[System.Runtime.CompilerServices.SpecialName]
		OPGL LSU2();

		[System.Runtime.CompilerServices.SpecialName]
		Edge NSUJ();

		[System.Runtime.CompilerServices.SpecialName]
		int qSUk();

		[System.Runtime.CompilerServices.SpecialName]
		int ESUT();

		[System.Runtime.CompilerServices.SpecialName]
		OPGL TSUX();

		[System.Runtime.CompilerServices.SpecialName]
		rEx2 QSUm();

		[System.Runtime.CompilerServices.SpecialName]
		object ASUn();

		[System.Runtime.CompilerServices.SpecialName]
		mws0 XSUh();

		[System.Runtime.CompilerServices.SpecialName]
		BwhJ PSUt();
	}
}

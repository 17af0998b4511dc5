/*
 * An internal interface extending eESq with six members. Four take no argument and return txxp,
 * TcvV and OPGL twice, and two return void, taking FE8K and oc6f.
 */
namespace sPgj
{
	internal interface KEjb : eESq
	{
		//properties

		[System.Runtime.CompilerServices.SpecialName]
		txxp f0();

		[System.Runtime.CompilerServices.SpecialName]
		TcvV f3();

		[System.Runtime.CompilerServices.SpecialName]
		void f4(FE8K param0);

		[System.Runtime.CompilerServices.SpecialName]
		void f5(oc6f param0);

		[System.Runtime.CompilerServices.SpecialName]
		OPGL f2();

		[System.Runtime.CompilerServices.SpecialName]
		OPGL f1();
	}
}

/*
 * Internal contract with two calls taking an Oqke and one returning an Oqke.
 */
namespace qAP9
{
	internal interface tqkL
	{
		void rjLM(Oqke p0);
		void ojLN(Oqke p0);
		Oqke kjL7();
	}
}

/*
 * Internal contract that returns an rAp6, reports a bool and takes rAp6-int pairs.
 */
namespace qAP9
{
	internal interface sqJu
	{
		rAp6 rjnC();
		bool wjnL();
		void Kjnn();
		void ajnr(rAp6 p0, int p1);
		void Sjnt(rAp6 p0, int p1);
	}
}

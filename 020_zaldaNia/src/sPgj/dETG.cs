/*
 * An internal interface mainly of void methods that pair an item with a number: one for an Edge
 * with a double, six for an OPGL with one double, and others for an OPGL with a KEmw, two doubles,
 * or nothing. It also has FETz and nE6E handlers, two bool checks, and two lookups returning types
 * nested in QEXm.
 */
using zaldaNia.Algorithms;

namespace sPgj
{
	internal interface dETG
	{
		void NS6p(nE6E param0);

		void TS6X(FETz param0);

		bool MSvP();

		void tSvE(FETz param0);

		bool HSvW();

		void MS6D(Edge param0, double param1);

		void cS6m(OPGL param0, double param1);

		void OS6s(OPGL param0, double param1);

		void IS6n(OPGL param0, double param1);

		void hS6F(OPGL param0, double param1);

		void MS6h(OPGL param0, double param1);

		void rS6Y(OPGL param0, double param1);

		void sS6u(OPGL param0, KEmw param1);

		/// <summary>
		/// sS6z is the only OPGL method here that takes two doubles.
		/// </summary>
		void sS6z(OPGL param0, double param1, double param2);

		void dS6t(OPGL param0);

		QEXm.vEDS bSvc(QEXm param0, object param1);

		QEXm.pEDK iSvw(QEXm param0, object param1);
	}
}

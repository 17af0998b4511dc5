/*
 * Extends iVIq with void steps that take doubles or another iVIq, together with three
 * parameterless methods returning a double and three methods taking a single double.
 */
using qAP9;

namespace qAP9
{
	internal interface DVIV : iVIq
	{
		void MjJM();

		void SjJN(iVIq p0);

		void VjJ7(double p0, double p1, double p2);

		void kjJk(iVIq p0, double p1);

		void tjJc();

		void pjJd(double p0);

		double l5();

		void m6(double p0);

		double l6();

		void m7(double p0);

		double l7();

		void m8(double p0);

		void WjJx(double p0, double p1, double p2);

		void ejJg(double p0);
	}
}

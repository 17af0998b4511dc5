/*
 * Declares operations that take and return MExp, OPGL, zaldaNia.Algorithms.Edge, tExy and qcxv
 * values, as well as void operations that take an existing item and return nothing. Several OPGL-
 * and tExy-returning methods end with an optional BwhJ parameter. Other methods accept object or
 * EwX8 values alongside the graph items. PPuh and ncEQ receive an implementation as an argument,
 * so every method here can be reached from those callers.
 */
namespace sPgj
{
	public interface Jccy
	{
		// Methods

		MExp MSJ1(bool param0, int param1);

		MExp OSJk(bool param0, int param1);

		/// <summary>
		/// HSJA and tSJp share one signature, an MExp with a bool, so a call routed to the wrong
		/// one still type-checks.
		/// </summary>
		void HSJA(MExp param0, bool param1);

		MExp ISJT(bool param0, int param1);

		void tSJp(MExp param0, bool param1);

		txxp uSJH(zaldaNia.Algorithms.Edge param0);

		void IS1B(zaldaNia.Algorithms.Edge param0);

		void hSJN(OPGL param0);

		void aSJI(OPGL param0);

		/// <summary>
		/// BwhJ defaults to null here and in oSJi, aSJJ and lSJm, so callers may leave it out.
		/// </summary>
		OPGL gSJv(zaldaNia.Algorithms.Edge param0, bool param1, BwhJ param2 = null);

		zaldaNia.Algorithms.Edge LSJ2(OPGL param0);

		OPGL oSJi(MExp param0, OPGL param1, zaldaNia.Algorithms.Edge param2, BwhJ param3 = null);

		void eSJ6(OPGL param0);

		OPGL iSJz(MExp param0, object param1);

		OPGL aSJJ(MExp param0, zaldaNia.Algorithms.Edge param1, BwhJ param2 = null);

		OPGL KS1L(MExp param0, XcX5 param1, zaldaNia.Algorithms.Edge[] param2);

		void HS1y(OPGL param0);

		/// <summary>
		/// QS1g, FS1S and IS10 share this exact signature of two OPGL, an Edge and two bools, and
		/// aS1e and YS1M share the shorter form without the bools.
		/// </summary>
		zaldaNia.Algorithms.Edge QS1g(OPGL param0, OPGL param1, zaldaNia.Algorithms.Edge param2, bool param3, bool param4);

		zaldaNia.Algorithms.Edge FS1S(OPGL param0, OPGL param1, zaldaNia.Algorithms.Edge param2, bool param3, bool param4);

		zaldaNia.Algorithms.Edge aS1e(OPGL param0, OPGL param1, zaldaNia.Algorithms.Edge param2);

		zaldaNia.Algorithms.Edge YS1M(OPGL param0, OPGL param1, zaldaNia.Algorithms.Edge param2);

		zaldaNia.Algorithms.Edge zS1b(MExp param0, zaldaNia.Algorithms.Edge param1, OPGL param2);

		zaldaNia.Algorithms.Edge MS1R(zaldaNia.Algorithms.Edge param0);

		OPGL eS1G(MExp param0, zaldaNia.Algorithms.Edge param1);

		zaldaNia.Algorithms.Edge WS1K(OPGL param0);

		tExy MSJh(OPGL param0);

		tExy pSJY(OPGL param0, OPGL param1, zaldaNia.Algorithms.Edge param2);

		tExy lSJm(OPGL param0, zaldaNia.Algorithms.Edge param1, BwhJ param2 = null);

		tExy bS1W(OPGL param0, object param1, bool param2);

		OPGL YSJt(OPGL param0, MExp param1, EwX8 param2);

		/// <summary>
		/// QSJu is the only member here with no parameters.
		/// </summary>
		OPGL QSJu();

		/// <summary>
		/// pSJF, SSJD and RSJX have identical signatures, each mapping an Edge to a qcxv.
		/// </summary>
		qcxv pSJF(zaldaNia.Algorithms.Edge param0);

		qcxv SSJD(zaldaNia.Algorithms.Edge param0);

		qcxv RSJX(zaldaNia.Algorithms.Edge param0);

		void cS1Z(zaldaNia.Algorithms.Edge param0);

		qcxv mS1j(zaldaNia.Algorithms.Edge param0, bool param1, qwwt param2);

		/// <summary>
		/// pS18 and MS1a both take an Edge with a double, while BS1f takes an int instead.
		/// </summary>
		qcxv pS18(zaldaNia.Algorithms.Edge param0, double param1);

		qcxv MS1a(zaldaNia.Algorithms.Edge param0, double param1);

		qcxv BS1f(zaldaNia.Algorithms.Edge param0, int param1);

		qcxv uS1d(zaldaNia.Algorithms.Edge param0, object param1, object param2);

		zaldaNia.Algorithms.Edge WS1P(OPGL param0, OPGL param1);

		OPGL BS1E(OPGL param0, object param1, MExp param2, zaldaNia.Algorithms.Edge param3);

		OPGL kS1c(OPGL param0, object param1, MExp param2, zaldaNia.Algorithms.Edge param3);

		/// <summary>
		/// Unlike gSJv and its kin, DS1w, HS1x, WS1l and kSJn give BwhJ no default, so every caller
		/// must pass a value.
		/// </summary>
		OPGL DS1w(MExp param0, OPGL param1, BwhJ param2);

		tExy HS1x(OPGL param0, OPGL param1, BwhJ param2);

		zaldaNia.Algorithms.Edge oS13(OPGL param0, OPGL param1, Qwpy param2, object param3, bool param4);

		qcxv dS1V(zaldaNia.Algorithms.Edge param0, Qwpy param1, object param2, bool param3);

		OPGL WS1l(MExp param0, zaldaNia.Algorithms.Edge param1, BwhJ param2);

		tExy kSJn(OPGL param0, zaldaNia.Algorithms.Edge param1, BwhJ param2);

		zaldaNia.Algorithms.Edge IS10(OPGL param0, OPGL param1, zaldaNia.Algorithms.Edge param2, bool param3, bool param4);

		/// <summary>
		/// KSJs is the only member that takes an existing qcxv as input.
		/// </summary>
		qcxv KSJs(zaldaNia.Algorithms.Edge param0, qcxv param1, bool param2);
	}
}

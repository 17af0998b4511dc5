/*
 * Declares an internal contract whose members take edges, points, graphs or distances and return a
 * double, lists, points, a boolean or an rAp6. No implementation is given here.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Math=System.Math;
using qAP9;

namespace qAP9
{
	internal interface AAvN
	{
		double AjME(fhpl origStart, fhpl origEnd, zaldaNia.Algorithms.Edge e);

		IList<object> ujMe();

		rAp6 XjM2(zaldaNia.Algorithms.Edge edge);

		fhpl kjMb(LqyC graph, DAEp.UAEg e);

		fhpl fjMi(LqyC graph, DAEp.UAEg e);

		IList<object> BjMM(double p0, double p1, double p2);

		IList<object> hjMN(double p0, double p1, double p2, EdgeLayoutDescriptor p);

		bool JjM7(double p0, double p1, EdgeLayoutDescriptor p);

		IList<object> OjMk(zaldaNia.Algorithms.Edge e, double p0, double p1);
	}
}

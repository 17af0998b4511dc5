/*
 * Declares an internal interface with one void method that accepts a GVIG.pVIP value.
 */
using System;
using Math=System.Math;
using qAP9;

namespace qAP9
{
	internal interface EVIR
	{
		void a(GVIG.pVIP value);
	}
}

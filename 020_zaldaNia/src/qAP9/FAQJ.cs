/*
 * Declares an internal interface with one method taking a list and a pAQC array and returning a
 * list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Math=System.Math;
using qAP9;

namespace qAP9
{
	internal interface FAQJ
	{
		IList<object> sjx5(IList<object> p0, pAQC[] p1);
	}
}

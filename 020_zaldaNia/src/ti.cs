using System.Collections.Generic;
using qAP9;

internal interface ti
{
	[Ohps]
	IEnumerable<object> QjbM();

	[Ohps]
	IEnumerable<object> fjbN();

	object tjbb(object p0);

	object ojbi(object p0);

	[Nhpn]
	IAMR ijb7([Ohps] object dataKey);

	object[] sjbd();
}

/*
 * Declares an internal contract with two non-null object sequences, two methods mapping an object
 * to an object, a data provider query by key, and an object array.
 */
using System.Collections.Generic;
using qAP9;

internal interface ti
{
	[NotNull]
	IEnumerable<object> QjbM();

	[NotNull]
	IEnumerable<object> fjbN();

	object tjbb(object p0);

	object ojbi(object p0);

	[CanBeNull]
	IDataProvider ijb7([NotNull] object dataKey);

	object[] sjbd();
}

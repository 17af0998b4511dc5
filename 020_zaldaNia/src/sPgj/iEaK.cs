namespace sPgj
{
	/// <summary>
	/// One method returning an int from a graph, two OPGL values, four oc6f values, an int and two
	/// QcsB values.
	/// </summary>
	internal interface iEaK
	{
		// Methods

		int OSIl(zaldaNia.Algorithms.Graph param0, OPGL param1, OPGL param2, oc6f param3, oc6f param4, int param5, QcsB param6, QcsB param7, oc6f param8, oc6f param9);
	}
}

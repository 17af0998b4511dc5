namespace sPgj
{
	/// <summary>
	/// Three void operations over a bchJ and a WExN, where MSJo also receives an Edge.
	/// </summary>
	public interface McPh
	{
		void kSJr(bchJ param0, WExN param1);

		void MSJo(bchJ param0, WExN param1, zaldaNia.Algorithms.Edge param2);

		void cSJ5(bchJ param0, WExN param1);
	}
}

namespace sPgj
{
	/// <summary>
	/// One void method taking a bchJ, an rEx2 and a WExN.
	/// </summary>
	public interface lcPi
	{
		void KSJR([GxGX] bchJ graph, [GxGX] rEx2 layers, [GxGX] WExN ldp);
	}
}

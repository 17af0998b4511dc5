namespace sPgj
{
	/// <summary>
	/// One public method taking a bchJ, an rEx2, a WExN and a Jccy.
	/// </summary>
	public interface PPuh
	{
		void pS71([GxGX] bchJ graph, [GxGX] rEx2 layers, [GxGX] WExN ldp, [GxGX] Jccy itemFactory);
	}
}

namespace sPgj
{
	/// <summary>
	/// One void method taking a bchJ and an OPGL, the same declaration yP8t has.
	/// </summary>
	public interface bw8G
	{
		void sS5d([GxGX] bchJ graph, [GxGX] OPGL node);
	}
}

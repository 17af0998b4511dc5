namespace sPgj
{
	/// <summary>
	/// A public interface of three methods that each take an OPGL. One also consumes a zP43, one
	/// builds a twRc.kwG2 from two SP4V arguments and a bchJ, and one returns an EP8H.
	/// </summary>
	public interface NPji
	{
		// Methods

		void iSou([GxGX] OPGL localRoot, [GxGX] zP43 connectorMap);

		[GxGX]
		twRc.kwG2 SSoz([GxGX] SP4V nodeShapeProvider, [GxGX] SP4V subtreeShapeProvider, [GxGX] bchJ graph, [GxGX] OPGL localRoot, zwME param4);

		[TxGp]
		EP8H kS5W([GxGX] twRc layouter, [GxGX] bchJ graph, [GxGX] OPGL currentRoot);
	}
}

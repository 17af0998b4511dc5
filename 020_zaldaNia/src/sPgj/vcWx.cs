/*
 * A public interface with Initialize and bSlT over a bchJ, an rEx2 and a WExN, and dSJB, which
 * returns a double for two OPGL values given an MExp.
 */
namespace sPgj
{
	public interface vcWx
	{
		// Methods

		void Initialize([GxGX] bchJ graph, [GxGX] rEx2 layers, [GxGX] WExN ldp);

		double dSJB([GxGX] bchJ graph, [GxGX] MExp layer, [GxGX] WExN ldp, [TxGp] OPGL left, [TxGp] OPGL right);

		void bSlT([GxGX] bchJ graph, [GxGX] rEx2 layers, [GxGX] WExN ldp);
	}
}

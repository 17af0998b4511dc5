/*
 * One void method taking a bchJ and an OPGL, the same declaration bw8G has.
 */
namespace sPgj
{
	public interface yP8t
	{
		void sS5d([GxGX] bchJ graph, [GxGX] OPGL node);
	}
}

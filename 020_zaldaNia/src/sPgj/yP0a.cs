/*
 * One void method, ApplyLayout, taking a bchJ. UPzp.xS7p returns this type.
 */
namespace sPgj
{
	public interface yP0a
	{
		void ApplyLayout([GxGX] bchJ graph);
	}
}

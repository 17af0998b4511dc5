/*
 * Single-method public contract taking an LqyC, a pVhg and two TVhJs.
 */
namespace qAP9
{
	public interface qlng
	{
		void wY3D(LqyC p0, pVhg p1, TVhJ p2, TVhJ p3);
	}
}

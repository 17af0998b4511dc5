/*
 * Returns a handle for either the source end or the target end of an edge, and it may return null.
 */
namespace zxGs
{
	public interface IEdgeHandleProvider
    {
        [CanBeNull]
        sxO6 GetHandle([Fxfb] ex9E context, [Fxfb] txO9 edge, bool atSource);
    }
}

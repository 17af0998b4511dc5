/*
 * Exposes a source's a3vl creator, V3vy provider and per-item parent id.
 */
namespace zxGs
{
	public interface j3JF<TDataItem>
	{
        [Fxfb] a3vl<TDataItem> a();
        [CanBeNull] V3vy<TDataItem> b();
        [CanBeNull] object a([Fxfb] TDataItem dataItem);
    }
}

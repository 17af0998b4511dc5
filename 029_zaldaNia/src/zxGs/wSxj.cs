/*
 * Extends Bgz3 with an optional reference-type item that Item returns, possibly null.
 */
namespace zxGs;

using zaldaNia.Geometry;

public class wSxj<TItem>([Fxfb] ex9E context, PointD a, [CanBeNull] TItem item) : Bgz3(context, a)
    where TItem : class
{
    private readonly TItem _item = item;

    [CanBeNull]
    public TItem Item => _item;
}

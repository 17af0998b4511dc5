/*
 * Extends kgs8 with an optional reference-type item; the other arguments go to the base
 * constructor.
 */
namespace zxGs;

using System.Windows;
using System.Windows.Controls;
using zaldaNia.Geometry;

public class dSxM<TItem>(
    [Fxfb] ex9E context,
    PointD a,
    [Fxfb] ContextMenu menu,
    xgsb c,
    [CanBeNull] TItem item) : kgs8(context, a, menu, c)
    where TItem : class
{
    private readonly TItem _item = item;

    [CanBeNull]
    public TItem Item => _item;
}

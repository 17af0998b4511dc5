/*
 * Gives minimum and maximum sizes and a minimum enclosed rectangle for an item of type T.
 */
namespace zaldaNia.Canvas.Input
{
    using zaldaNia.Canvas.Geometry.Structs;

    public interface IItemSizeProvider<T>
    {
        SizeD GetMinimumSize(T item);

        SizeD GetMaximumSize(T item);

        RectD GetMinimumEnclosedArea(T item);
    }
}

/*
 * Reports an item's smallest and largest allowed size and the smallest rectangle it must still
 * enclose.
 */
namespace zaldaNia.Canvas.Input{using zaldaNia.Canvas.Geometry.Structs;using zaldaNia.Canvas.Model;using zaldaNia.Support;using zaldaNia.Support.Annotations;
public interface IItemSizeProvider<T>{SizeD GetMinimumSize(T item);SizeD GetMaximumSize(T item);RectD GetMinimumEnclosedArea(T item);}}

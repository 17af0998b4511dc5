/*
 * Converts in both directions between a port's parameter and a point: GetLocation turns a port and
 * parameter into a PointD, and CreateParameter builds a parameter from an owner and a point.
 */
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.UI.Model
{
    public interface IPortLocationModel : ILookupable
    {
        PointD GetLocation([NotNull] IPort port, [NotNull] IPortLocationModelParameter parameter);

        [NotNull]
        IPortLocationModelParameter CreateParameter([NotNull] IPortOwner portOwner, PointD location);

        [NotNull]
        ILookupable GetContext([NotNull] IPort port, [NotNull] IPortLocationModelParameter parameter);
    }
}

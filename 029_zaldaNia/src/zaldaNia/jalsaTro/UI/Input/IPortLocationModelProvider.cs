/*
 * Lists the location parameters for a given port and port location model. The result is annotated
 * non-null, so an implementation with nothing to offer returns an empty sequence.
 */
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Input;
using zaldaNia.jalsaTro.UI.Model;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.UI.Input
{
    public interface IPortLocationModelProvider
    {
        [zaldaNia.Support.Annotations.NotNull]
        System.Collections.Generic.IEnumerable<zaldaNia.jalsaTro.UI.Model.IPortLocationModelParameter> GetParameters([zaldaNia.Support.Annotations.NotNull] IPort port, [zaldaNia.Support.Annotations.NotNull] IPortLocationModel model);
    }
}

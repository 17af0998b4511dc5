/*
 * Places a port during an input gesture, given a placement context, event arguments and a
 * suggested location. The location is a PointD struct, so unlike the annotated reference arguments
 * it cannot be null.
 */
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Input;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Input
{
    public interface IPortPlacer
    {
        void PlacePort([zaldaNia.Support.Annotations.NotNull] IPortPlacementContext context, [zaldaNia.Support.Annotations.NotNull] zaldaNia.Canvas.Input.InputModeEventArgs args, zaldaNia.Canvas.Geometry.Structs.PointD suggestedLocation, [zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.UI.Model.IPort port);
    }
}
